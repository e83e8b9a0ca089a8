/*
 * Wraps Facebook SDK startup, login and logout behind a scene singleton. Awake stores the instance
 * and starts the SDK, or activates the app if it is already initialized; OnHideUnity freezes game
 * time while Facebook UI covers the game. Login needs a connection from XLManager, then either
 * resumes through XLLoginFeatures when a login flag exists in PlayerPrefs, or asks for read
 * permissions. A successful AuthCallback sets that flag and passes the token on, either directly
 * or after fetching a business token from the Graph API. Logout clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class FBManager : MonoBehaviour {
    public static FBManager ins;

    void Awake()
    {
        ins = this;
        Init();
    }

    void Init() {
        if (!FB.IsInitialized) {
            FB.Init(InitCallback, OnHideUnity);
        } else {
            Debug.Log ("FB is initialized");
            FB.ActivateApp();
        }
    }
    private void InitCallback ()
    {
        Debug.Log ("InitCallback");
        if (FB.IsInitialized) {
            Debug.Log ("FB is initialized");
            FB.ActivateApp ();
            Debug.Log ("After FB.ActivateApp() ");
        } else {
            Debug.Log ("Failed to Initialize the Facebook SDK");
        }
    }

    private void OnHideUnity (bool isGameShown)
    {
        Debug.Log ("OnHideUnity");
        if (!isGameShown) {
            Debug.Log ("!isGameShown: " + isGameShown);
            // A time scale of 0 stops time-scaled updates until the game is shown again and it is
            // set back to 1.
            Time.timeScale = 0;
        } else {
            Debug.Log ("isGameShown: " + isGameShown);
            Time.timeScale = 1;
        }
    }

    public void StartFacebookInitialized() {
        if (FB.IsInitialized) {
            Debug.Log ("FB is initialized");
            FB.ActivateApp();
            Login();
        } else {
            Debug.Log ("Failed to Initialize the Facebook SDK");
        }
    }

    public void Login() {
        if(!XLManager.ins.CheckConnection())
        {
            Debug.Log("There is no connection... check your connection please.");

            return;
        }

        Debug.Log("FBManager Login");

        if (FB.IsInitialized)
        {
            // Only whether the key exists matters here; its stored value is never read.
            if(PlayerPrefs.HasKey("IsFacebookLogged"))
            {
                Debug.Log("IsFacebookLogged yes");
                XLLoginFeatures.ResumeFacebook();
            }
            else
            {
                Debug.Log("IsFacebookLogged no");
                    var perms = new List<string>(){"public_profile", "email"};
                    FB.LogInWithReadPermissions(perms, AuthCallback);
            }                        
        }
        else
        {
            Debug.Log("FB not Initialized");
            Debug.Log("re Initializ");
            // StartFacebookInitialized is the init callback, so a successful re-init goes straight
            // back into Login.
            FB.Init(StartFacebookInitialized, OnHideUnity);
        }
    }

    void AuthCallback (ILoginResult result)
    {
        Debug.Log("AuthCallback");
        if (FB.IsLoggedIn) {
            Debug.Log("FB.IsLoggedIn yes");
            // AccessToken class will have session details         
            var aToken = AccessToken.CurrentAccessToken;
            Debug.Log("aToken : " + aToken.UserId);
            // Logged in. You can start using Facebook functionality via the FB.API methods
            if(UIMapController.ins != null)
            {
                UIMapController.ins.CheckLoginFacebook();  
            }
            // Setting the flag here makes the next Login take the resume path instead of asking
            // for permissions again.
            PlayerPrefs.SetInt("IsFacebookLogged", 1);
            // The presence of IsLinkedToFacebook decides whether the token goes straight to
            // XLLoginFeatures or first gets a business token.
            if(PlayerPrefs.HasKey("IsLinkedToFacebook"))
            {
                XLLoginFeatures.LoginFacebook(aToken);
            }
            else
            {
                Debug.Log("IsLinkedToFacebook no");
                FB.API("/me?fields=token_for_business", HttpMethod.GET, delegate (IGraphResult token) {
                    if (token.Error != null)
                    {
                        Debug.Log("No business manager for this game");
                    }
                    else
                    {
                        Debug.Log("FB token for business: " + token.ResultDictionary["token_for_business"]);
                    }
                
                    // Hands both the access token and the token_for_business string to
                    // XLManager.CheckUser.
                    XLManager.ins.CheckUser(aToken, token.ResultDictionary["token_for_business"].ToString());
                });

            }
        } else {
            Debug.Log("User cancelled login");
        }
    }

    public void Logout() {
        Debug.Log("Logout");
        FB.LogOut();
        // Removing the flag makes the next Login ask for permissions again.
        PlayerPrefs.DeleteKey("IsFacebookLogged");
        UIMapController.ins.LogOutFromFacebook();
    }
}
