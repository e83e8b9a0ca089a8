// Stand-in for the game's XtraLife server, in process and in memory: gamers (id, secret, network
// account) and their key/value stores per domain. Reset and Store are entry points for the host
// and the tests.
using System;
using System.Collections.Generic;

namespace CotcSdk
{
    public static class CloudServer
    {
        class Account
        {
            public Gamer gamer;
            public Dictionary<string, Dictionary<string, Bundle>> domains = new Dictionary<string, Dictionary<string, Bundle>>();
        }

        static readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();

        public static void Reset()
        {
            accounts.Clear();
            Answers.queue.Clear();
        }

        /// <summary>The gamer's stored values in a domain, to read or edit directly.</summary>
        public static Dictionary<string, Bundle> Store(string gamerId, string domain = "private")
        {
            Dictionary<string, Dictionary<string, Bundle>> domains = accounts[gamerId].domains;
            if (!domains.ContainsKey(domain))
                domains[domain] = new Dictionary<string, Bundle>();
            return domains[domain];
        }

        internal static Gamer CreateGamer(string network, string networkId)
        {
            Gamer gamer = new Gamer(Guid.NewGuid().ToString("N").Substring(0, 24), Guid.NewGuid().ToString("N"), network, networkId);
            accounts[gamer.GamerId] = new Account { gamer = gamer };
            return gamer;
        }

        internal static Promise<Gamer> Resume(string gamerId, string gamerSecret)
        {
            if (gamerId != null && accounts.TryGetValue(gamerId, out Account account) && account.gamer.GamerSecret == gamerSecret)
                return new Promise<Gamer>(account.gamer);
            return new Promise<Gamer>(new CotcException(401, "LoginError", "Invalid user credentials"));
        }

        internal static Gamer FindOrCreateGamer(string network, string networkId)
        {
            foreach (Account account in accounts.Values)
                if (account.gamer.Network == network && account.gamer.NetworkId == networkId)
                    return account.gamer;
            return CreateGamer(network, networkId);
        }
    }
}
