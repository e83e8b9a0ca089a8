// Stand-in for the CotcSdk client (XtraLife client library): CotcGameObject, Cloud (logins),
// Gamer and its key/value storage GamerVfs, CotcException and ErrorCode. Requests go to
// CloudServer, the in-process stand-in of the game's server.
using System;
using UnityEngine;

namespace CotcSdk
{
    public class CotcGameObject : MonoBehaviour
    {
        public Promise<Cloud> GetCloud() { return new Promise<Cloud>(new Cloud()); }

        void Update() { Answers.RunAll(); }
    }

    public class Cloud
    {
        /// <summary>Creates a new gamer with fresh credentials.</summary>
        public Promise<Gamer> LoginAnonymously(Bundle additionalOptions = null)
        {
            return new Promise<Gamer>(CloudServer.CreateGamer("anonymous", null));
        }

        /// <summary>Logs back in with the GamerId and GamerSecret of an earlier session.</summary>
        public Promise<Gamer> ResumeSession(string gamerId, string gamerSecret, Bundle additionalOptions = null)
        {
            return CloudServer.Resume(gamerId, gamerSecret);
        }

        /// <summary>
        /// Finds or creates the gamer of a network account. An empty networkId leaves the server to
        /// tell the account from the network's token in networkSecret, as it does for "facebook".
        /// </summary>
        public Promise<Gamer> Login(string network, string networkId, string networkSecret, Bundle additionalOptions = null)
        {
            return new Promise<Gamer>(CloudServer.FindOrCreateGamer(network, string.IsNullOrEmpty(networkId) ? networkSecret : networkId));
        }

        public Promise<Done> Logout(Gamer gamer)
        {
            return new Promise<Done>(new Done(Bundle.FromJson("{\"done\":1}")));
        }
    }

    public class Gamer
    {
        public string GamerId { get; private set; }
        public string GamerSecret { get; private set; }
        public string Network { get; private set; }
        public string NetworkId { get; private set; }
        public GamerVfs GamerVfs { get { return new GamerVfs(GamerId, "private"); } }

        internal Gamer(string gamerId, string gamerSecret, string network, string networkId)
        {
            GamerId = gamerId;
            GamerSecret = gamerSecret;
            Network = network;
            NetworkId = networkId;
        }
    }

    /// <summary>The gamer's key/value storage, one store per domain.</summary>
    public class GamerVfs
    {
        readonly string gamerId;
        readonly string domain;

        internal GamerVfs(string gamerId, string domain)
        {
            this.gamerId = gamerId;
            this.domain = domain;
        }

        public GamerVfs Domain(string domain) { return new GamerVfs(gamerId, domain); }

        /// <summary>Answers {"result":{key:value}}; a missing key fails with KeyNotFound.</summary>
        public Promise<Bundle> GetValue(string key)
        {
            if (!CloudServer.Store(gamerId, domain).TryGetValue(key, out Bundle value))
                return new Promise<Bundle>(new CotcException(404, "KeyNotFound", "The specified key does not exist: " + key));
            Bundle result = Bundle.CreateObject();
            result[key] = value.Clone();
            Bundle answer = Bundle.CreateObject();
            answer["result"] = result;
            return new Promise<Bundle>(answer);
        }

        public Promise<Done> SetValue(string key, Bundle value)
        {
            CloudServer.Store(gamerId, domain)[key] = value.Clone();
            CloudServer.Save();
            return new Promise<Done>(new Done(Bundle.FromJson("{\"done\":1}")));
        }

        public Promise<Done> DeleteValue(string key)
        {
            bool removed = CloudServer.Store(gamerId, domain).Remove(key);
            CloudServer.Save();
            return new Promise<Done>(new Done(Bundle.FromJson("{\"done\":" + (removed ? 1 : 0) + "}")));
        }
    }

    public enum ErrorCode
    {
        ServerError,
    }

    /// <summary>A request refused by the server: its HTTP status and the server's {"name","message"}.</summary>
    public class CotcException : Exception
    {
        public ErrorCode ErrorCode;
        public int HttpStatusCode;
        public Bundle ServerData;
        public string ErrorInformation;

        public CotcException(int httpStatusCode, string name, string message)
            : base("ServerError (" + httpStatusCode + "): " + name + " " + message)
        {
            ErrorCode = ErrorCode.ServerError;
            HttpStatusCode = httpStatusCode;
            ServerData = Bundle.CreateObject("name", name, "message", message);
            ErrorInformation = message;
        }
    }
}
