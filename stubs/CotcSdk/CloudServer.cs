// Stand-in for the game's XtraLife server, in process: gamers (id, secret, network account) and
// their key/value stores per domain, kept in "CloudServer.json" in the persistent data folder, read
// on first use and written on every change. Reset and Store are entry points for the host and the
// tests.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace CotcSdk
{
    /// <summary>
    /// Keeps gamers in a dictionary keyed by GamerId, which the Accounts getter fills from the file
    /// on first use, so every entry point reads through Accounts. Each Save rewrites the whole file
    /// from memory. Resume succeeds only for a known id with the same secret. FindOrCreateGamer
    /// scans all accounts for the same network and networkId and creates one when none match.
    /// </summary>
    public static class CloudServer
    {
        class Account
        {
            public Gamer gamer;
            public Dictionary<string, Dictionary<string, Bundle>> domains = new Dictionary<string, Dictionary<string, Bundle>>();
        }

        static Dictionary<string, Account> accounts;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "CloudServer.json"); } }

        static Dictionary<string, Account> Accounts
        {
            get
            {
                if (accounts == null)
                {
                    accounts = new Dictionary<string, Account>();
                    if (File.Exists(FilePath))
                        foreach (var p in JObject.Parse(File.ReadAllText(FilePath)))
                        {
                            Account account = new Account { gamer = new Gamer(p.Key, (string)p.Value["secret"], (string)p.Value["network"], (string)p.Value["networkId"]) };
                            foreach (var domain in (JObject)p.Value["domains"])
                            {
                                account.domains[domain.Key] = new Dictionary<string, Bundle>();
                                foreach (var value in (JObject)domain.Value)
                                    account.domains[domain.Key][value.Key] = new Bundle(value.Value);
                            }
                            accounts[p.Key] = account;
                        }
                }
                return accounts;
            }
        }

        /// <summary>Forgets every gamer; the file is written over at the next change.</summary>
        public static void Reset()
        {
            accounts = new Dictionary<string, Account>();
            Answers.queue.Clear();
        }

        /// <summary>The gamer's stored values in a domain, to read or edit directly.</summary>
        public static Dictionary<string, Bundle> Store(string gamerId, string domain = "private")
        {
            Dictionary<string, Dictionary<string, Bundle>> domains = Accounts[gamerId].domains;
            if (!domains.ContainsKey(domain))
                domains[domain] = new Dictionary<string, Bundle>();
            return domains[domain];
        }

        internal static void Save()
        {
            JObject file = new JObject();
            foreach (Account account in Accounts.Values)
            {
                JObject domains = new JObject();
                foreach (var domain in account.domains)
                {
                    JObject values = new JObject();
                    foreach (var value in domain.Value)
                        values[value.Key] = value.Value.token.DeepClone();
                    domains[domain.Key] = values;
                }
                file[account.gamer.GamerId] = new JObject { { "secret", account.gamer.GamerSecret }, { "network", account.gamer.Network }, { "networkId", account.gamer.NetworkId }, { "domains", domains } };
            }
            File.WriteAllText(FilePath, file.ToString());
        }

        internal static Gamer CreateGamer(string network, string networkId)
        {
            Gamer gamer = new Gamer(Guid.NewGuid().ToString("N").Substring(0, 24), Guid.NewGuid().ToString("N"), network, networkId);
            Accounts[gamer.GamerId] = new Account { gamer = gamer };
            Save();
            return gamer;
        }

        internal static Promise<Gamer> Resume(string gamerId, string gamerSecret)
        {
            if (gamerId != null && Accounts.TryGetValue(gamerId, out Account account) && account.gamer.GamerSecret == gamerSecret)
                return new Promise<Gamer>(account.gamer);
            return new Promise<Gamer>(new CotcException(401, "LoginError", "Invalid user credentials"));
        }

        internal static Gamer FindOrCreateGamer(string network, string networkId)
        {
            foreach (Account account in Accounts.Values)
                if (account.gamer.Network == network && account.gamer.NetworkId == networkId)
                    return account.gamer;
            return CreateGamer(network, networkId);
        }
    }
}
