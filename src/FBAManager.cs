/*
 * Reports gameplay, reward and purchase actions to Firebase Analytics from a single scene object.
 * Awake puts the instance in a static field, so other scripts call methods such as
 * FBAManager.ins.LevelStart. Start asks Firebase to check and fix its dependencies in the
 * background, and only when they come back Available does it turn analytics collection on;
 * otherwise it logs an error. Each reporting method logs one event that carries one string
 * parameter, and most also set a user property of the same name, which keeps only the latest value
 * sent. The reporting methods do not read dependencyStatus themselves.
 */
using UnityEngine;
using Firebase;
using Firebase.Analytics;

public class FBAManager : MonoBehaviour
{
    public static FBAManager ins;

    /// <summary>
    /// Starts as UnavailableOther, so it reads as not available until the dependency check finishes
    /// and the continuation overwrites it.
    /// </summary>
    Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;

    void Awake()
    {
        ins = this;
    }

    // Start is called before the first frame update
    public virtual void Start()
    {
        // The lambda runs after the asynchronous check completes, which is after Start has
        // returned, so task.Result is already set when it is read.
        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available)
                InitializeFirebase();
            else
                UnityEngine.Debug.LogError(System.String.Format(
                    "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
        });
    }

    void InitializeFirebase()
    {
        // Collection is switched on only from the Available branch in Start.
        Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
    }

    //-------------------------------------------------------------------------------------------------------------------------
    //----------------------------------------  Start annalytics  ------------------------------------------------------
    //-------------------------------------------------------------------------------------------------------------------------

    public void LevelStart(int mapId, int levelId)
    {
        // For example, LevelStart(2, 5) logs event "Level_Start" with parameter "Play_Level" set
        // to "Map 2 Level 5", and then sets the user property Level_Start to the same text,
        // replacing any earlier level.
        FirebaseAnalytics.LogEvent("Level_Start",
                   "Play_Level",
                   "Map " + mapId + " Level " + levelId);
        FirebaseAnalytics.SetUserProperty("Level_Start", "Map " + mapId + " Level " + levelId);
    }

    public void LevelComplete(int mapId, int levelId)
    {
        FirebaseAnalytics.LogEvent("Level_Complete",
                   "Complete_Level",
                   "Map " + mapId + " Level " + levelId);
        FirebaseAnalytics.SetUserProperty("Level_Complete", "Map " + mapId + " Level " + levelId);
    }

    public void LevelFailed(int mapId, int levelId)
    {
        FirebaseAnalytics.LogEvent("Level_Failed",
                   "Failed_Level",
                   "Map " + mapId + " Level " + levelId);
        FirebaseAnalytics.SetUserProperty("Level_Failed", "Map " + mapId + " Level " + levelId);
    }

    public void LevelRestart(int mapId, int levelId)
    {
        FirebaseAnalytics.LogEvent("Level_Restart",
                   "Restart_Level",
                   "Map " + mapId + " Level " + levelId);
        FirebaseAnalytics.SetUserProperty("Level_Restart", "Map " + mapId + " Level " + levelId);
    }

    public void LevelNotStarted(int mapId, int levelId)
    {
        FirebaseAnalytics.LogEvent("Level_Not_Started",
                   "Cancel_Start_Level",
                   "Map " + mapId + " Level " + levelId);
        FirebaseAnalytics.SetUserProperty("Level_Not_Started", "Map " + mapId + " Level " + levelId);
    }

    public void LevelQuit(int mapId, int levelId)
    {
        FirebaseAnalytics.LogEvent("Level_Quit",
                   "Player_Exit",
                   "Map " + mapId + " Level " + levelId);
        FirebaseAnalytics.SetUserProperty("Level_Quit", "Map " + mapId + " Level " + levelId);
    }

    public void CancelVideoReward(string sceneName)
    {
        // The scene name is built into the event name, so sceneName "Shop" gives
        // "Cancel_Video_Reward_Shop_Scene" and each scene is counted as its own event, while the
        // user property name stays fixed.
        FirebaseAnalytics.LogEvent("Cancel_Video_Reward_" + sceneName + "_Scene",
                   "Cancel_Video_Reward",
                   "Cancel Video Reward Label");
        FirebaseAnalytics.SetUserProperty("Cancel_Video_Reward", "Cancel video reward from " + sceneName + " Scene");
    }

    public void CancelFacebookLogin()
    {
        FirebaseAnalytics.LogEvent("Cancel_Facebook_Login",
                   "Cancel_Facebook_Login",
                   "Cancel Facebook Login");
        FirebaseAnalytics.SetUserProperty("Cancel_Facebook_Login", "Cancel Facebook Login");
    }

    public void ZuperMeterFilled(string zuperColor, int mapId, int levelId)
    {
        // The colour string prefixes the event, parameter and property names; "Red" gives event
        // "Red_Zuper_Meter_Filled" with parameter "Red_Meter_Filled", so every colour is tracked
        // separately.
        FirebaseAnalytics.LogEvent(zuperColor + "_Zuper_Meter_Filled",
                   zuperColor + "_Meter_Filled",
                   "Map " + mapId + " Level " + levelId);
        FirebaseAnalytics.SetUserProperty(zuperColor + "_Zuper_Meter_Filled", "Map " + mapId + " Level " + levelId);
    }

    public void ZuperUsed(string zuperColor, int mapId, int levelId)
    {
        FirebaseAnalytics.LogEvent(zuperColor + "_Zuper_Used",
                   zuperColor + "_Used",
                   "Map " + mapId + " Level " + levelId);
        FirebaseAnalytics.SetUserProperty(zuperColor + "_Zuper_Used", "Map " + mapId + " Level " + levelId);
    }

    public void WatchVideoReward(string sceneName)
    {
        FirebaseAnalytics.LogEvent("Watch_Video_Reward_" + sceneName + "_Scene",
                   "Watch_Video_Reward",
                   "Watch Video Reward Label");
        // The user property is named "Video_Reward", not after the event, and its value records
        // the scene it came from.
        FirebaseAnalytics.SetUserProperty("Video_Reward", "watch video reward from " + sceneName + " Scene");
    }

    public void HeartPurchasr()
    {
        FirebaseAnalytics.LogEvent("Heart_Purchasr",
                   "Heart_Purchasr",
                   "Refill hearts");
        FirebaseAnalytics.SetUserProperty("Heart_Purchasr", "Refill hearts");
    }

    public void BoughtMana(string des)
    {
        // The description is used as both parameter name and value, and no user property is set.
        FirebaseAnalytics.LogEvent("Bought_Mana", des, des);
    }

    public void ManaCollecting(string mana)
    {
        // For example, mana "50" logs parameter "50 Mana" with value "50 Mana".
        FirebaseAnalytics.LogEvent("Mana_Collecting", mana + " Mana", mana + " Mana");
    }

    //-------------------------------------------------------------------------------------------------------------------------
    //----------------------------------------  End annalytics  ------------------------------------------------------
    //-------------------------------------------------------------------------------------------------------------------------
}
