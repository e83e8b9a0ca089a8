using System;
using CotcSdk;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// A class showing an example use of cloud.LoginAnonymously or cloud.Login to login a gamer
/// </summary>
public static class XLLoginFeatures
{
    //Called after logging in
    public static event Action<Gamer> GamerLoggedIn = OnGamerLoggedIn;

    //Called after logging out
    public static event Action GamerLoggedOut = OnGamerLoggedOut;

    //PlayerPrefs keys
    const string gamerIDPrefKey = "GamerID";
    /// <summary>
    /// PlayerPrefs.GetString returns an empty string for a missing key, so a session is resumed
    /// only when both keys hold values.
    /// </summary>
    const string gamerSecretPrefKey = "GamerSecret";

/// <summary>Checks to see if gamerID + gamerSecret have been stored in PlayerPrefs.  If so, the gamer is automatically logged in.
    /// Otherwise a new anonymous gamer is created.</summary>
    public static void AutoLoginAnonymous()
    {
        Debug.Log("LoginFeatures : AutoLogin");
        // Get saved gamer ID and secret
        string storedGamerID = PlayerPrefs.GetString(gamerIDPrefKey);
        string storedGamerSecret = PlayerPrefs.GetString(gamerSecretPrefKey);

        Debug.Log("storedGamerID : " + storedGamerID);
        // The secret is logged only as set or empty, never its value.
        Debug.Log("storedGamerSecret : " + (string.IsNullOrEmpty(storedGamerSecret) ? "empty" : "set"));

        // If the gamer ID and secret are valid, use them to resume the previous gamer session
        // Otherwise, create a brand new gamer

        if (!string.IsNullOrEmpty(storedGamerID) && !string.IsNullOrEmpty(storedGamerSecret))
        {
            // If the server rejects these credentials as invalid, ResumeSession falls back to a
            // new anonymous gamer.
            ResumeSession(storedGamerID, storedGamerSecret); 
        }
        else
        {
            LoginAnonymously();
        }
    }

    /// <summary>
    /// Always creates a new gamer and ignores any stored credentials.
    /// </summary>
    public static void LoginAsAnonymous()
    {
        LoginAnonymously();
    }

    /// <summary>Logs in with gamerID/gamerSecret</summary>
    public static void LoginWithCredentials(string gamerID, string gamerSecret)
    {
        // Make sure the gamer ID and secret are valid
        if (string.IsNullOrEmpty(gamerID))
        {
            // Both checks return before any network call is made.
            Debug.LogError("[CotcSdkTemplate:LoginFeatures] The gamer ID is empty >> Please enter a valid gamer ID");
            return;
        }

        if (string.IsNullOrEmpty(gamerSecret))
        {
            Debug.LogError("[CotcSdkTemplate:LoginFeatures] The gamer secret is empty >> Please enter a valid gamer secret");
            return;
        }

        ResumeSession(gamerID, gamerSecret);                                                         
    }

    public static void LogoutGamer()
    {
        Logout();
    }

    /// <summary>Logs in as an anonymous gamer without any identity. The gamer profile is not persisted in API level storage.
    /// A new anonymous gamer object is created each time this function is called.</summary>
    private static void LoginAnonymously()
    {
        Debug.Log("LoginFeatures : LoginAnonymously");
        // Make sure the CotcSdk was initialized
        if (!XLCloudFeatures.IsCloudInitialized(true))
        {            
            return;
        }

        // Build custom params to pass to the login Cloud Code
        Bundle bundle = Bundle.FromJson("{\"thenBatch\":{\"domain\":\"private\",\"name\":\"Stats_Hub\",\"params\":{\"statsType\":\"AddSession\"}}}");

        // Log the gamer in
        XLCloudFeatures.cloud.LoginAnonymously(bundle).Catch((Exception exception) =>
        {
            // An error occurred, display it in the console
            Debug.Log(exception);
            // The error is only logged, with no retry, so XLCloudFeatures.gamer keeps its previous
            // value.
            return;
        }).Done((Gamer loggedInGamer) =>
        {
            Debug.Log(string.Format("XLLoginFeatures LoginAnonymously success >> {0}", loggedInGamer));
            // Set before raising the event, because handlers receive XLCloudFeatures.gamer and
            // OnGamerLoggedIn saves its ID and secret.
            XLCloudFeatures.gamer = loggedInGamer;
            if (GamerLoggedIn != null){
                // handler is not null
                Debug.Log("GamerLoggedIn != null");
                GamerLoggedIn(XLCloudFeatures.gamer);
            }else{
                Debug.Log("GamerLoggedIn == null");
            }
            
            // Runs only for a newly created anonymous gamer, after its credentials were stored.
            XLManager.ins.InitDataFunction();
        });
    }

    /// <summary> Resumes a previous gamer session without signing in.</summary>
    public static void ResumeSession(string gamerID, string gamerSecret)
    {
        Debug.Log("LoginFeatures : ResumeSession");
        // Make sure the CotcSdk was initialized
        if(!XLCloudFeatures.IsCloudInitialized(true))
        {
            return;
        }

        // Build custom params to pass to the login Cloud Code
        Bundle bundle = Bundle.FromJson("{\"thenBatch\":{\"domain\":\"private\",\"name\":\"Stats_Hub\",\"params\":{\"statsType\":\"AddSession\"}}}");

        // Login the previous gamer
        XLCloudFeatures.cloud.ResumeSession(gamerID, gamerSecret, bundle).Catch((Exception exception) =>
        {
            // An error occurred, display it in the console
            Debug.Log("LoginFeatures  ResumeSession " + exception);

            // Check for an instance of CottException and cast it into cotcEx on the spot for convenience
            if (exception is CotcException cotcEx)
            {
                // Always display the error in the console
                Debug.LogError("Error >> : " + cotcEx);

                // If there is serverData, display it to the console as well
                if (cotcEx.ServerData != null && !string.IsNullOrEmpty(cotcEx.ServerData.ToString()))
                {
                    Debug.LogError("Error server data >> : " + cotcEx.ServerData);
                }
                
                // Only the server's LoginError with "Invalid user credentials" replaces the stored
                // account with a new anonymous gamer. That gamer's ID and secret then overwrite
                // the saved keys. Any other error leaves the player without a session.
                if (cotcEx.ErrorCode == ErrorCode.ServerError){
                    if (cotcEx.ServerData != null && !string.IsNullOrEmpty(cotcEx.ServerData.ToString())){
                        if(cotcEx.ServerData["name"].AsString() == "LoginError" && cotcEx.ServerData["message"].AsString() == "Invalid user credentials"){
                            LoginAnonymously();
                        }
                    }
                }
            }
            else
            {
                // If this is not a cotcException, print what we can
                Debug.LogError("Error >> : " + exception);
            }
        })
         .Done((Gamer loggedInGamer) =>
         {
             Debug.Log(string.Format("XLLoginFeatures ResumeSession success >> {0}", loggedInGamer));
             XLCloudFeatures.gamer = loggedInGamer;
             // Tells XLController.Init to run the anonymous sync path when it next runs.
             XLManager.ins.loginAsAnonymous = true;

             if (GamerLoggedIn != null){
                // handler is not null
                Debug.Log("GamerLoggedIn != null");
                GamerLoggedIn(XLCloudFeatures.gamer);
            }else{
                Debug.Log("GamerLoggedIn == null");
            }

            // When xtraLifeNotInit is set, offline-saved data is copied here once. Both flags are
            // cleared so the copy does not repeat.
            if(XLManager.ins.xtraLifeNotInit){
                XLManager.ins.xtraLifeNotInit = false;
                if(PlayerPrefs.GetInt("WasOffline") == 1){ // if there was offline data
                    Debug.Log("Copy Data after connect to the internet");
                    XLManager.ins.CopyDataFunction(); // call to copy
                    PlayerPrefs.SetInt("WasOffline", 0);
                }else{
                    Debug.Log("There is no data to Copy after connect to the internet");
                }
            }
         });
    }

    /// <summary>Signs in and logs in the gamer using his Facebook account.  This method is useful if you have an app with its own login
    /// that then tries to authenticate the user using Facebook.</summary>
    public static void LoginFacebook(AccessToken aToken)
    {
        Debug.Log("LoginFeatures : LoginFacebook");
        // Make sure the CotcSdk was initialized
        if(!XLCloudFeatures.IsCloudInitialized(true))
        {
            return;
        }

        // Build custom params to pass to the login Cloud Code
        Bundle bundle = Bundle.FromJson("{\"thenBatch\":{\"domain\":\"private\",\"name\":\"Stats_Hub\",\"params\":{\"statsType\":\"AddSession\"}}}");

        // Authenticate the user with the Facebook access token and then login
        XLCloudFeatures.cloud.Login("facebook", string.Empty, aToken.TokenString, bundle).Done((Gamer gamer) =>
        {
            // Reached only when the "facebook" login succeeds, with the access token passed as the
            // secret.
            Debug.Log("Signed in succeeded (ID = " + gamer.GamerId + ")");

            XLCloudFeatures.gamer = gamer;
            if (GamerLoggedIn != null){
                // handler is not null
                Debug.Log("GamerLoggedIn != null");
                GamerLoggedIn(XLCloudFeatures.gamer);
            }else{
                Debug.Log("GamerLoggedIn == null");
            }

            // With no SyncOption key, server data is pulled. Once a sync choice is stored,
            // CheckSyncDataOption decides instead.
            if(!PlayerPrefs.HasKey("SyncOption")){
                Debug.Log("Get Data From Database");
                XLManager.ins.PullDataFunction();
            }else{
                Debug.Log("HasKey(SyncOption)");
                Debug.Log("CheckSyncDataOption Called Login");
                XLManager.ins.CheckSyncDataOption();
            }
            

        }, (Exception ex) =>
        {
            Debug.LogError("[LoginFacebook] ERROR: " + ex);
            if (ex is CotcException cotcEx)
                Debug.LogError("Failed to login: " + cotcEx.ErrorCode + " (" + cotcEx.HttpStatusCode + ")");
        });
        Debug.Log("test3");
    }

    public static void ResumeFacebook()
    {
        Debug.Log("LoginFeatures : ResumeFacebook");
        // Reads the ID and secret saved by the last successful login, which after a Facebook login
        // belong to that linked gamer.
        string storedGamerID = PlayerPrefs.GetString (gamerIDPrefKey);
        string storedGamerSecret = PlayerPrefs.GetString (gamerSecretPrefKey);
        // Make sure the CotcSdk was initialized
        if(!XLCloudFeatures.IsCloudInitialized(true))
        {
            return;
        }
        // Build custom params to pass to the login Cloud Code
        Bundle bundle = Bundle.FromJson("{\"thenBatch\":{\"domain\":\"private\",\"name\":\"Stats_Hub\",\"params\":{\"statsType\":\"AddSession\"}}}");
        // Login the previous gamer
        XLCloudFeatures.cloud.ResumeSession(storedGamerID, storedGamerSecret, bundle).Catch((Exception exception) =>
        {
            // An error occurred, display it in the console
            Debug.Log("LoginFeatures  ResumeFacebook " + exception);
        })
         .Done((Gamer loggedInGamer) =>
         {
            XLCloudFeatures.gamer = loggedInGamer;
            if (GamerLoggedIn != null){
                // handler is not null
                Debug.Log("GamerLoggedIn != null");
                GamerLoggedIn(XLCloudFeatures.gamer);
            }else{
                Debug.Log("GamerLoggedIn == null");
            }

            // Same rule as after a Facebook login: pull server data unless a sync choice is
            // already stored.
            if(!PlayerPrefs.HasKey("SyncOption")){
                Debug.Log("Get Data From Database");
                XLManager.ins.PullDataFunction();
            }else{
                Debug.Log("HasKey(SyncOption)");
                Debug.Log("CheckSyncDataOption Called Login");
                XLManager.ins.CheckSyncDataOption();
            }
            
         });
    }

    private static void Logout()
    {
        Debug.Log("LoginFeatures : Logout");
        // Make sure the CotcSdk was initialized and that a gamer is logged in
        if(!XLCloudFeatures.IsGamerLoggedIn(true))
        {
            return;
        }

        XLCloudFeatures.cloud.Logout(XLCloudFeatures.gamer).Catch((Exception exception) =>
        {
            // An error occurred, display it in the console
            Debug.LogError("LoginFeatures Logout " + exception);
        }).Done((Done result) =>
        {
            Debug.Log("XLLoginFeatures Logout success");
            XLCloudFeatures.gamer = null;
            if (GamerLoggedOut != null)
            {
                GamerLoggedOut();
            }
        });
    }

    /// <summary>Called after a successful login</summary>
    private static void OnGamerLoggedIn(Gamer gamer)
    {
        Debug.Log("XLLoginFeatures : OnGamerLoggedIn");
        // Save the new gamer ID and secret
        PlayerPrefs.SetString(gamerIDPrefKey, gamer.GamerId);
        PlayerPrefs.SetString(gamerSecretPrefKey, gamer.GamerSecret);
    }

    /// <summary>Called after a successful logout</summary>
    private static void OnGamerLoggedOut()
    {
        Debug.Log("XLLoginFeatures : OnGamerLoggedOut");
        // Clear saved sessions by removing keys from the players prefs
        PlayerPrefs.DeleteKey (gamerIDPrefKey);
        PlayerPrefs.DeleteKey (gamerSecretPrefKey);
    }
}
