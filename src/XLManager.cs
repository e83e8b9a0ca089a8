using System;
using System.Collections.Generic;
using CotcSdk;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Persistent singleton that signs the player in to the XtraLife cloud and keeps the cloud copy
/// of the progress in step with the local one, in XLCheckData's cloud format.
/// </summary>
public class XLManager : MonoBehaviour
{
    public static XLManager ins;

    /// <summary>
    /// One-shot flags that XLController.Init acts on.
    /// </summary>
    public bool loginAsAnonymous;
    public bool loginAsFacebook;
    /// <summary>
    /// Set when a login found no connection. The session resumed once it is back clears it and
    /// copies up what was saved offline.
    /// </summary>
    public bool xtraLifeNotInit;

    private bool wasOnline;
    private int pendingPulls;

    void Awake()
    {
        Debug.Log("XLManager Awake");
        if (ins == null)
        {
            DontDestroyOnLoad(gameObject);
            ins = this;
        }
        else if (ins != this)
        {
            // The kept instance has already started the login, so a copy stops here.
            Destroy(gameObject);
            return;
        }

        FindObjectOfType<CotcGameObject>().GetCloud().Done(delegate (Cloud cloud)
        {
            Debug.Log("XLManager cloud ready");
            XLCloudFeatures.cloud = cloud;
            Login();
        });
    }

    /// <summary>
    /// Acts once each time the connection comes back: a game that started offline signs in then;
    /// a gamer still logged in gets what was saved offline copied up. A login ends after
    /// XLController woke the map, so the flow its flag leaves pending runs once the flag is set.
    /// </summary>
    void Update()
    {
        bool online = CheckConnection();
        if (online && !wasOnline && xtraLifeNotInit && !XLCloudFeatures.IsGamerLoggedIn())
        {
            Debug.Log("XLManager connection is back");
            Login();
        }
        else if (online && !wasOnline && XLCloudFeatures.IsGamerLoggedIn() && PlayerPrefs.GetInt("WasOffline") == 1)
        {
            Debug.Log("Copy Data after connect to the internet");
            CopyDataFunction();
            PlayerPrefs.SetInt("WasOffline", 0);
        }
        wasOnline = online;
        if (online && (loginAsAnonymous || loginAsFacebook))
            XLController.ins.Init();
    }

    public bool CheckConnection()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    /// <summary>
    /// A player signed in with Facebook is left to FBManager (through loginAsFacebook); anyone
    /// else resumes the stored anonymous gamer or gets a new one.
    /// </summary>
    private void Login()
    {
        Debug.Log("XLManager Login");
        if (!CheckConnection())
        {
            Debug.Log("There is no internet");
            xtraLifeNotInit = true;
            return;
        }

        if (PlayerPrefs.HasKey("IsFacebookLogged"))
            loginAsFacebook = true;
        else
            XLLoginFeatures.AutoLoginAnonymous();
    }

    /// <summary>
    /// Called by FBManager after the first Facebook sign-in on this device.
    /// </summary>
    public void CheckUser(AccessToken token, string tokenForBusiness)
    {
        Debug.Log("XLManager CheckUser");
        PlayerPrefs.SetString("IsLinkedToFacebook", tokenForBusiness);
        XLLoginFeatures.LoginFacebook(token);
    }

    /// <summary>
    /// SyncOption 1 keeps this device's data and writes it to the cloud; otherwise the cloud
    /// data replaces the local one.
    /// </summary>
    public void CheckSyncDataOption()
    {
        Debug.Log("XLManager CheckSyncDataOption");
        if (PlayerPrefs.GetInt("SyncOption") == 1)
            InitDataFunction();
        else
            PullDataFunction();
    }

    /// <summary>
    /// Writes all the local data to the cloud (a new gamer starts with this device's data).
    /// </summary>
    public void InitDataFunction()
    {
        Debug.Log("XLManager InitDataFunction");
        WriteData(true, true, true);
    }

    /// <summary>
    /// Writes the parts saved while offline, as SaveLocalFile flagged them, then clears the flags.
    /// CopyData stands for all of them.
    /// </summary>
    public void CopyDataFunction()
    {
        Debug.Log("XLManager CopyDataFunction");
        bool all = PlayerPrefs.GetInt("CopyData") == 1;
        WriteData(all || PlayerPrefs.GetInt("CopyMap") == 1,
            all || PlayerPrefs.GetInt("CopyLastLevelPlayed") == 1,
            all || PlayerPrefs.GetInt("CopyZZLevelData") == 1);
        PlayerPrefs.SetInt("CopyData", 0);
        PlayerPrefs.SetInt("CopyMap", 0);
        PlayerPrefs.SetInt("CopyLastLevelPlayed", 0);
        PlayerPrefs.SetInt("CopyZZLevelData", 0);
    }

    private void WriteData(bool maps, bool lastPlay, bool zzLevelData)
    {
        if (maps)
        {
            for (int i = 0; i < PlayerInfoManager.ins.playerInfo.info.maps.Count; i++)
                XLCheckData.ins.ReCreateMap(i);
        }
        if (lastPlay)
            XLCheckData.ins.CopyLastLevelPlayed();
        if (zzLevelData)
            XLCheckData.ins.CopyZZLevelData();
    }

    /// <summary>
    /// Reads every map, LastPlay and ZZLevelData from the cloud into the local record. A key the
    /// cloud lacks is written from the local data. Once every answer is in, the record is saved
    /// and the map refreshed.
    /// </summary>
    public void PullDataFunction()
    {
        Debug.Log("XLManager PullDataFunction");
        if (!XLCloudFeatures.IsGamerLoggedIn(true))
            return;
        Info info = PlayerInfoManager.ins.playerInfo.info;
        int mapCount = MapController.ins._LEVELS_IDs.Count;
        pendingPulls = mapCount + 2;

        for (int i = 0; i < mapCount; i++)
        {
            int mapIndex = i;
            string mapName = "Map_" + (mapIndex + 1);
            PullValue(mapName, delegate (Bundle data)
            {
                while (info.maps.Count <= mapIndex)
                    info.maps.Add(new Maps());
                info.maps[mapIndex].open = ReadLevels(data, "LevelsOpened").ConvertAll(b => b.AsInt(0));
                info.maps[mapIndex].completed = ReadLevels(data, "LevelsCompleted").ConvertAll(b => b.AsInt(0));
                info.maps[mapIndex].stars = ReadLevels(data, "LevelsStars").ConvertAll(b => b.AsString());
            }, delegate ()
            {
                // A map this device has not reached yet stays unwritten.
                if (mapIndex < info.maps.Count)
                    XLCheckData.ins.ReCreateMap(mapIndex);
            });
        }

        PullValue("LastPlay", delegate (Bundle data)
        {
            PlayerInfoManager.ins.UpdateLastLevelPlayed(data["MapId"].AsInt(0), data["LevelId"].AsInt(0));
        }, XLCheckData.ins.CopyLastLevelPlayed);

        PullValue("ZZLevelData", delegate (Bundle data)
        {
            ZZLevelData zz = info.zzLevelData;
            zz.isGreenUnLocked = data["Green"]["unlocked"].AsBool();
            zz.greenZuper = data["Green"]["value"].AsInt(0);
            zz.isRedUnLocked = data["Red"]["unlocked"].AsBool();
            zz.redZuper = data["Red"]["value"].AsInt(0);
            zz.isPurpleUnLocked = data["Purple"]["unlocked"].AsBool();
            zz.purpleZuper = data["Purple"]["value"].AsInt(0);
            zz.isBlueUnLocked = data["Blue"]["unlocked"].AsBool();
            zz.blueZuper = data["Blue"]["value"].AsInt(0);
            zz.isWhiteUnLocked = data["White"]["unlocked"].AsBool();
            zz.whiteZuper = data["White"]["value"].AsInt(0);
            zz.isBrownUnLocked = data["Brown"]["unlocked"].AsBool();
            zz.brownZuper = data["Brown"]["value"].AsInt(0);
        }, XLCheckData.ins.CopyZZLevelData);
    }

    /// <summary>
    /// Reads one cloud key: found, read gets its value; missing (KeyNotFound), writeLocal writes it
    /// from the local data. Other errors are only logged.
    /// </summary>
    private void PullValue(string key, Action<Bundle> read, Action writeLocal)
    {
        XLCloudFeatures.gamer.GamerVfs.Domain("private").GetValue(key).Done(delegate (Bundle getUserValueRes)
        {
            Debug.Log("Pull " + key + ": " + getUserValueRes);
            read(getUserValueRes["result"][key]);
            PullFinished();
        }, delegate (Exception ex)
        {
            CotcException cotc_ex = (CotcException)ex;
            Debug.Log("Pull " + key + " failed: " + cotc_ex.ErrorCode + " (" + cotc_ex.ErrorInformation + ")");
            if (cotc_ex.ServerData["name"].AsString() == "KeyNotFound")
                writeLocal();
            PullFinished();
        });
    }

    private void PullFinished()
    {
        pendingPulls--;
        if (pendingPulls > 0)
            return;
        Debug.Log("XLManager PullDataFunction done");
        PlayerInfoManager.ins.SaveLocalFile();
        XLController.ins.UpdateTheMainMap();
    }

    /// <summary>
    /// A cloud map list keyed Level_1, Level_2 ... in play order.
    /// </summary>
    private List<Bundle> ReadLevels(Bundle mapData, string listName)
    {
        List<Bundle> levels = new List<Bundle>();
        for (int i = 1; mapData.Has(listName) && mapData[listName].Has("Level_" + i); i++)
            levels.Add(mapData[listName]["Level_" + i]);
        return levels;
    }

    #region Push (PlayerInfoManager's progress changes)

    /// <summary>
    /// newMapIndex is 0-based.
    /// </summary>
    public void PushNewMap(int newMapIndex)
    {
        PushMap(newMapIndex);
    }

    /// <summary>
    /// mapID is 1-based in these four.
    /// </summary>
    public void PushNewOpenLevel(int mapID, int levelID)
    {
        PushMap(mapID - 1);
    }

    public void PushNewCompletedLevel(int mapID, int levelID)
    {
        PushMap(mapID - 1);
    }

    public void PushNewRankLevel(int mapID, int position, string levelStar)
    {
        PushMap(mapID - 1);
    }

    public void PushNewCompletedAndRankLevel(int mapID, int levelID, string levelStar)
    {
        PushMap(mapID - 1);
    }

    /// <summary>
    /// Writes the whole changed map. Offline nothing is sent: SaveLocalFile's flags cover it.
    /// </summary>
    private void PushMap(int mapIndex)
    {
        Debug.Log("XLManager PushMap " + (mapIndex + 1));
        if (CheckConnection())
            XLCheckData.ins.ReCreateMap(mapIndex);
    }

    #endregion
}
