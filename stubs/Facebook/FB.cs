// Stand-in for the Facebook Unity SDK (Facebook.Unity): a plain sign-in service. The host says
// which account the user picks in the sign-in dialog (FB.nextAccount; null = cancelled). The
// account's user id, access token and token for business are derived from its name.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
    }

    public static class FB
    {
        /// <summary>Host entry point: the account picked in the next sign-in dialog; null cancels it.</summary>
        public static string nextAccount;
        static string account;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { }

        /// <summary>Shows the sign-in dialog; a cancelled dialog changes nothing.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            string picked = nextAccount;
            nextAccount = null;
            if (picked != null)
            {
                account = picked;
                AccessToken.CurrentAccessToken = new AccessToken("fb_" + picked, "token_" + picked);
            }
            callback(new Result());
        }

        public static void LogOut()
        {
            account = null;
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>Answers "/me" with the requested fields (id, token_for_business) of the signed-in account.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            string[] parts = query.Split('?');
            Result result = new Result();
            if (!IsLoggedIn)
                result.Error = "An active access token must be used to query information about the current user.";
            else if (parts[0] != "/me")
                result.Error = "Unknown path: " + parts[0];
            else
            {
                Dictionary<string, object> me = new Dictionary<string, object> { { "id", AccessToken.CurrentAccessToken.UserId }, { "token_for_business", "biz_" + account } };
                result.ResultDictionary = new Dictionary<string, object> { { "id", me["id"] } };
                if (parts.Length > 1 && parts[1].StartsWith("fields="))
                    foreach (string field in parts[1].Substring(7).Split(','))
                        if (me.ContainsKey(field))
                            result.ResultDictionary[field] = me[field];
            }
            callback(result);
        }

        public static void Reset()
        {
            IsInitialized = false;
            nextAccount = null;
            LogOut();
        }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; private set; }
        public string TokenString { get; private set; }

        internal AccessToken(string userId, string tokenString)
        {
            UserId = userId;
            TokenString = tokenString;
        }
    }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult { }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
    }
}
