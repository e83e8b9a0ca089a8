/*
 * Keeps player progress in the PlayerInfo asset loaded from Resources and stores it two ways:
 * mana, hearts and gems as PlayerPrefs integers, and last played position, zuper data and map
 * lists as JSON in a file under Application.persistentDataPath. Awake keeps one instance across
 * scenes, loads the live and default assets, then LoadLocalFile fills the live asset from
 * PlayerPrefs and the file, or seeds it from defaults and writes a new file. Level progress
 * methods check each map's lists against MapController.ins._LEVELS_IDs and push changes through
 * XLManager.ins.
 */
using System;
using System.IO;
using UnityEngine;

public class PlayerInfoManager : MonoBehaviour
{
    /// <summary>
    /// Single live instance, set by the first Awake and kept across scene loads.
    /// </summary>
    public static PlayerInfoManager ins;
    public PlayerInfo playerInfo;
    /// <summary>
    /// Source of starting values for a new player; SetInitData reads from it and never writes to
    /// it.
    /// </summary>
    public PlayerInfo defaultData;

    public bool isBackToMap;

    /// <summary>
    /// Appended to Application.persistentDataPath; saving, loading and deleting all build the same
    /// path from it.
    /// </summary>
    public string fileName = "fileData";

    void Awake()
    {
        Debug.Log("PlayerInfoManager : Awake");
        // A duplicate destroys itself and stops, so the live progress is not read again over it.
        if (ins == null)
        {
            DontDestroyOnLoad(this.gameObject);
            ins = this;
        }
        else if (ins != this)
        {
            Destroy(this.gameObject);
            return;
        }
        // Both results are cast to PlayerInfo, so each Resources path must hold a PlayerInfo
        // asset; LoadLocalFile reads from both.
        playerInfo = (PlayerInfo)Resources.Load(@"PlayerInfo/PlayerInfo");
        defaultData = (PlayerInfo)Resources.Load(@"PlayerInfo/DefaultData");

        AwakeFunction();
    }

    /// <summary>
    /// Public entry that reloads progress from PlayerPrefs and the file into the live asset.
    /// </summary>
    public void AwakeFunction()
    {
        Debug.Log("PlayerInfoManager : AwakeFunction");
        LoadLocalFile();
    }

    /// <summary>
    /// Reads mana, hearts and gems from PlayerPrefs under the keys "mana", "heart" and "gems",
    /// first writing the default value for any key not yet present. SaveLocalFile writes the same
    /// three keys, so renaming one here loses the stored value.
    /// </summary>
    void PlayerPrefsManager()
    {
        Debug.Log("PlayerPrefsManager");

        if (!PlayerPrefs.HasKey("mana"))
        {
            PlayerPrefs.SetInt("mana", defaultData.info.mana);
            playerInfo.info.mana = PlayerPrefs.GetInt("mana");
        }
        else
            playerInfo.info.mana = PlayerPrefs.GetInt("mana");

        if (!PlayerPrefs.HasKey("heart"))
        {
            PlayerPrefs.SetInt("heart", defaultData.info.hearts);
            playerInfo.info.hearts = PlayerPrefs.GetInt("heart");
        }
        else
            playerInfo.info.hearts = PlayerPrefs.GetInt("heart");

        if (!PlayerPrefs.HasKey("gems"))
        {
            PlayerPrefs.SetInt("gems", defaultData.info.gems);
            playerInfo.info.gems = PlayerPrefs.GetInt("gems");
        }
        else
            playerInfo.info.gems = PlayerPrefs.GetInt("gems");
    }

    /// <summary>
    /// Removes only the JSON file; PlayerPrefs and the live asset are untouched, so the next
    /// LoadLocalFile finds no file and starts again from defaults.
    /// </summary>
    public void DeleteFile()
    {
        Debug.Log("DeleteFile");
        string destination = Application.persistentDataPath + "/" + fileName;
        if (File.Exists(destination))
            File.Delete(destination);
    }

    /// <summary>
    /// Writes currencies to PlayerPrefs, then a fresh Info holding only the non-currency progress
    /// fields, so the file's mana, hearts and gems stay 0. typeOfData picks which Copy flag to
    /// raise when the connection check fails: "All" raises all four, and an empty or unknown value
    /// raises none but still sets WasOffline.
    /// </summary>
    public void SaveLocalFile(string typeOfData = "")
    {
        Debug.Log("SaveLocalFile");
        PlayerPrefs.SetInt("mana", playerInfo.info.mana);
        PlayerPrefs.SetInt("gems", playerInfo.info.gems);
        PlayerPrefs.SetInt("heart", playerInfo.info.hearts);
        string destination = Application.persistentDataPath + "/" + fileName;

        Info infoForSave = new Info();
        infoForSave.lastMapPlayed = playerInfo.info.lastMapPlayed;
        infoForSave.lastLevelPlayed = playerInfo.info.lastLevelPlayed;
        infoForSave.unlockNewZuper = playerInfo.info.unlockNewZuper;
        infoForSave.nameOfNewZuper = playerInfo.info.nameOfNewZuper;
        infoForSave.zzLevelData = playerInfo.info.zzLevelData;
        infoForSave.maps = playerInfo.info.maps;

        File.WriteAllText(destination, JsonUtility.ToJson(infoForSave));

        // The flags are set only when XLManager.ins.CheckConnection returns false, and only after
        // the file is already written.
        if (!XLManager.ins.CheckConnection())
        {
            switch (typeOfData)
            {
                case "All":
                    PlayerPrefs.SetInt("CopyMap", 1);
                    PlayerPrefs.SetInt("CopyLastLevelPlayed", 1);
                    PlayerPrefs.SetInt("CopyZZLevelData", 1);
                    PlayerPrefs.SetInt("CopyData", 1);
                    break;
                case "Data":
                    PlayerPrefs.SetInt("CopyData", 1);
                    break;
                case "LastLevelPlayed":
                    PlayerPrefs.SetInt("CopyLastLevelPlayed", 1);
                    break;
                case "ZZLevel":
                    PlayerPrefs.SetInt("CopyZZLevelData", 1);
                    break;
                case "Map":
                    PlayerPrefs.SetInt("CopyMap", 1);
                    break;
            }
            PlayerPrefs.SetInt("WasOffline", 1);
        }
    }

    public void LoadLocalFile()
    {
        // Currencies come from PlayerPrefs first, whether or not the file exists.
        PlayerPrefsManager();

        Debug.Log("LoadLocalFile");
        string destination = Application.persistentDataPath + "/" + fileName;
        if (File.Exists(destination))
        {
            Debug.Log("File existsed");
            // Only the six progress fields are copied from the file, so the currencies just read
            // from PlayerPrefs stay in place.
            Info infoForLoad = JsonUtility.FromJson<Info>(File.ReadAllText(destination));

            playerInfo.info.lastMapPlayed = infoForLoad.lastMapPlayed;
            playerInfo.info.lastLevelPlayed = infoForLoad.lastLevelPlayed;
            playerInfo.info.unlockNewZuper = infoForLoad.unlockNewZuper;
            playerInfo.info.nameOfNewZuper = infoForLoad.nameOfNewZuper;
            playerInfo.info.zzLevelData = infoForLoad.zzLevelData;
            playerInfo.info.maps = infoForLoad.maps;
        }
        else
        {
            Debug.Log("No file found");

            Debug.Log("Create New File");

            // With no file, defaults replace everything, including the currencies just read from
            // PlayerPrefs, and SaveLocalFile("All") writes them back to both stores.
            SetInitData();
            SaveLocalFile("All");
        }
    }

    /// <summary>
    /// Resets the live asset to defaults. The zuper fields are copied one by one into the live
    /// ZZLevelData object, so that object must already exist, and it stays separate from the
    /// default asset's object.
    /// </summary>
    public void SetInitData()
    {
        Debug.Log("SetInitData");

        playerInfo.info.mana = defaultData.info.mana;
        playerInfo.info.gems = defaultData.info.gems;
        playerInfo.info.hearts = defaultData.info.hearts;
        playerInfo.info.lastMapPlayed = defaultData.info.lastMapPlayed;
        playerInfo.info.lastLevelPlayed = defaultData.info.lastLevelPlayed;
        playerInfo.info.unlockNewZuper = defaultData.info.unlockNewZuper;
        playerInfo.info.nameOfNewZuper = defaultData.info.nameOfNewZuper;

        playerInfo.info.zzLevelData.greenZuper = defaultData.info.zzLevelData.greenZuper;
        playerInfo.info.zzLevelData.redZuper = defaultData.info.zzLevelData.redZuper;
        playerInfo.info.zzLevelData.purpleZuper = defaultData.info.zzLevelData.purpleZuper;
        playerInfo.info.zzLevelData.blueZuper = defaultData.info.zzLevelData.blueZuper;
        playerInfo.info.zzLevelData.whiteZuper = defaultData.info.zzLevelData.whiteZuper;
        playerInfo.info.zzLevelData.brownZuper = defaultData.info.zzLevelData.brownZuper;

        playerInfo.info.zzLevelData.isGreenUnLocked = defaultData.info.zzLevelData.isGreenUnLocked;
        playerInfo.info.zzLevelData.isRedUnLocked = defaultData.info.zzLevelData.isRedUnLocked;
        playerInfo.info.zzLevelData.isBlueUnLocked = defaultData.info.zzLevelData.isBlueUnLocked;
        playerInfo.info.zzLevelData.isPurpleUnLocked = defaultData.info.zzLevelData.isPurpleUnLocked;
        playerInfo.info.zzLevelData.isWhiteUnLocked = defaultData.info.zzLevelData.isWhiteUnLocked;
        playerInfo.info.zzLevelData.isBrownUnLocked = defaultData.info.zzLevelData.isBrownUnLocked;

        playerInfo.info.zzLevelData.greenLvl = defaultData.info.zzLevelData.greenLvl;
        playerInfo.info.zzLevelData.redLvl = defaultData.info.zzLevelData.redLvl;
        playerInfo.info.zzLevelData.purpleLvl = defaultData.info.zzLevelData.purpleLvl;
        playerInfo.info.zzLevelData.blueLvl = defaultData.info.zzLevelData.blueLvl;
        playerInfo.info.zzLevelData.whiteLvl = defaultData.info.zzLevelData.whiteLvl;
        playerInfo.info.zzLevelData.brownLvl = defaultData.info.zzLevelData.brownLvl;

        // A copy: progress added to the live maps must not reach the default asset.
        playerInfo.info.maps = JsonUtility.FromJson<Info>(JsonUtility.ToJson(defaultData.info)).maps;
    }

    /// <summary>
    /// UpdateMana, UpdateGems and UpdateHeart add a signed delta, while the zuper setters below
    /// replace the stored value; none of them saves.
    /// </summary>
    public void UpdateMana(int value)
    {
        playerInfo.info.mana += value;
    }

    public void UpdateGems(int value)
    {
        playerInfo.info.gems += value;
    }

    public void UpdateHeart(int value)
    {
        playerInfo.info.hearts += value;
    }

    /// <summary>
    /// Changes memory only; nothing is written to PlayerPrefs or the file here.
    /// </summary>
    public void UpdateLastLevelPlayed(int map, int level)
    {
        playerInfo.info.lastMapPlayed = map;
        playerInfo.info.lastLevelPlayed = level;
    }

    /// <summary>
    /// Sets the count outright, so pass the new total, not a change.
    /// </summary>
    public void UpdateGreenZuper(int value)
    {
        playerInfo.info.zzLevelData.greenZuper = value;
    }

    public void UpdateRedZuper(int value)
    {
        playerInfo.info.zzLevelData.redZuper = value;
    }

    public void UpdatePurpleZuper(int value)
    {
        playerInfo.info.zzLevelData.purpleZuper = value;
    }

    public void UpdateBlueZuper(int value)
    {
        playerInfo.info.zzLevelData.blueZuper = value;
    }

    public void UpdateWhiteZuper(int value)
    {
        playerInfo.info.zzLevelData.whiteZuper = value;
    }

    public void UpdateBrownZuper(int value)
    {
        playerInfo.info.zzLevelData.brownZuper = value;
    }

    /// <summary>
    /// Appends a map whose only open level is the first ID in _LEVELS_IDs[newMapIndex], with empty
    /// completed and stars lists. The map goes to the end of maps whatever newMapIndex is, so it
    /// sits at maps[newMapIndex] only when the list held exactly newMapIndex maps before. The file
    /// is saved before the push.
    /// </summary>
    public void AddNewMap(int newMapIndex)
    {
        Debug.Log("AddNewMap " + newMapIndex);

        Maps map = new Maps();
        map.open = new System.Collections.Generic.List<int>();
        map.open.Add(MapController.ins._LEVELS_IDs[newMapIndex].levelsID[0]);
        map.completed = new System.Collections.Generic.List<int>();
        map.stars = new System.Collections.Generic.List<string>();
        playerInfo.info.maps.Add(map);

        SaveLocalFile("All");
        XLManager.ins.PushNewMap(newMapIndex);
    }

    /// <summary>
    /// mapID is 1-based, so map 1 is maps[0]. A level opens only when the map passes
    /// CheckLocalDatabaseForOpenLevel, meaning every open level is already completed and rated, and
    /// levelID is not yet open. Example: open [10,11], completed [10,11] and stars ["10_3","11_2"]
    /// with level IDs [10,11,12] pass, so 12 is added, saved under "Map" and pushed.
    /// </summary>
    public void AddNewOpenLevel(int mapID, int levelID)
    {
        if (CheckLocalDatabaseForOpenLevel(mapID - 1) == true && !playerInfo.info.maps[mapID - 1].open.Contains(levelID))
        {
            playerInfo.info.maps[mapID - 1].open.Add(levelID);
            SaveLocalFile("Map");
            XLManager.ins.PushNewOpenLevel(mapID, levelID);
        }
    }

    /// <summary>
    /// mapNumber is 0-based. Returns false when there are no maps, the map has no open levels, or
    /// the three lists differ in length. Otherwise it returns true only if, for every i, open[i],
    /// completed[i] and the ID part of stars[i] each equal the map's i-th level ID. levelsID needs
    /// at least as many entries as open.
    /// </summary>
    public bool CheckLocalDatabaseForOpenLevel(int mapNumber)
    {
        Debug.Log("CheckLocalDatabaseForOpenLevel before pushing");

        bool open = true, completed = true, stars = true;

        if (playerInfo.info.maps.Count > 0 && playerInfo.info.maps[mapNumber].open.Count > 0 &&
            playerInfo.info.maps[mapNumber].open.Count == playerInfo.info.maps[mapNumber].completed.Count &&
            playerInfo.info.maps[mapNumber].open.Count == playerInfo.info.maps[mapNumber].stars.Count)
        {
            for (int i = 0; i < playerInfo.info.maps[mapNumber].open.Count; i++)
            {
                if (playerInfo.info.maps[mapNumber].open[i] != MapController.ins._LEVELS_IDs[mapNumber].levelsID[i])
                {
                    open = false;
                    break;
                }
            }

            for (int i = 0; i < playerInfo.info.maps[mapNumber].completed.Count; i++)
            {
                if (playerInfo.info.maps[mapNumber].completed[i] != MapController.ins._LEVELS_IDs[mapNumber].levelsID[i])
                {
                    completed = false;
                    break;
                }
            }

            for (int i = 0; i < playerInfo.info.maps[mapNumber].stars.Count; i++)
            {
                if (GetLevelIdForRankSystem(playerInfo.info.maps[mapNumber].stars[i]) != MapController.ins._LEVELS_IDs[mapNumber].levelsID[i])
                {
                    stars = false;
                    break;
                }
            }
        }
        else return false;
        if (open && completed && stars)
            return true;
        else return false;
    }

    /// <summary>
    /// Adds levelID to the map's completed list once, ignoring a duplicate, and pushes it; unlike
    /// AddNewOpenLevel, it neither validates the map nor saves.
    /// </summary>
    public void AddNewCompletedLevel(int mapID, int levelID)
    {
        if (playerInfo.info.maps[mapID - 1].completed.Count == 0)
        {
            playerInfo.info.maps[mapID - 1].completed.Add(levelID);
            XLManager.ins.PushNewCompletedLevel(mapID, levelID);
        }
        else if (playerInfo.info.maps[mapID - 1].completed.Count > 0 && !playerInfo.info.maps[mapID - 1].completed.Contains(levelID))
        {
            playerInfo.info.maps[mapID - 1].completed.Add(levelID);
            XLManager.ins.PushNewCompletedLevel(mapID, levelID);
        }
    }

    /// <summary>
    /// star is the star rating. Entries are stored as "levelID_rating", so level 12 with
    /// 2 stars becomes "12_2". A new entry needs the map in the shape
    /// CheckLocalDatabaseForCompletedLevel expects, otherwise the map is rebuilt with FixLocalData
    /// first.
    /// </summary>
    public void AddCompletedAndUpdateStarLevel(int mapID, int levelID, int star)
    {
        Debug.Log("AddCompleteAndUpdateStarLevel");

        // Finds an existing stars entry by its parsed level ID; storedIndex is 0-based, and the
        // push below receives storedIndex + 1.
        int storedStar = 0;

        bool levelExists = false;
        int storedIndex = 0;
        for (int i = 0; i < playerInfo.info.maps[mapID - 1].stars.Count; i++)
        {
            if (GetLevelIdForRankSystem(playerInfo.info.maps[mapID - 1].stars[i]) == levelID)
            {
                levelExists = true;
                storedStar = GetStar(playerInfo.info.maps[mapID - 1].stars[i]);
                storedIndex = i;
                break;
            }
        }

        if (levelExists)
        {
            // Any different rating replaces the entry, lower ones too: "12_3" becomes "12_1" when
            // star is 1. An equal rating changes and pushes nothing.
            if (storedStar != star)
            {
                playerInfo.info.maps[mapID - 1].stars[storedIndex] = levelID + "_" + star; // "2_1"
                Debug.Log(storedIndex);
                XLManager.ins.PushNewRankLevel(mapID, storedIndex + 1, (levelID + "_" + star));
            }
        }
        else
        {
            // A first rating for this level needs the map to pass
            // CheckLocalDatabaseForCompletedLevel; otherwise FixLocalData rebuilds the map before
            // the same add. Neither path saves.
            if (CheckLocalDatabaseForCompletedLevel(mapID - 1) == true)
            {
                Debug.Log("Data correct to push");

                // The level is skipped when it is already completed or the exact "levelID_star"
                // string exists; otherwise it goes into completed and stars together, keeping both
                // lists the same length.
                if (!playerInfo.info.maps[mapID - 1].completed.Contains(levelID) && !playerInfo.info.maps[mapID - 1].stars.Contains(levelID + "_" + star))
                {
                    playerInfo.info.maps[mapID - 1].completed.Add(levelID);
                    playerInfo.info.maps[mapID - 1].stars.Add(levelID + "_" + star);
                    XLManager.ins.PushNewCompletedAndRankLevel(mapID, levelID, (levelID + "_" + star));
                }
                else
                {
                    return;
                }
            }
            else
            {
                Debug.Log("Data does not correct to push");
                // After the rebuild, every open level but the last is completed with rating 3.
                // Adding any of those returns without change, while the last open level, or any
                // level not in completed, is added.
                FixLocalData(mapID - 1);
                Debug.Log("Data fixed, pushing");

                if (!playerInfo.info.maps[mapID - 1].completed.Contains(levelID) && !playerInfo.info.maps[mapID - 1].stars.Contains(levelID + "_" + star))
                {
                    playerInfo.info.maps[mapID - 1].completed.Add(levelID);
                    playerInfo.info.maps[mapID - 1].stars.Add(levelID + "_" + star);
                    XLManager.ins.PushNewCompletedAndRankLevel(mapID, levelID, (levelID + "_" + star));
                }
                else
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Like CheckLocalDatabaseForOpenLevel, but expects open to hold one more entry than completed
    /// and stars, the last open level being the unfinished one. Example: with level IDs [4,5,6],
    /// open [4,5], completed [4] and stars ["4_2"], it returns true.
    /// </summary>
    public bool CheckLocalDatabaseForCompletedLevel(int mapNumber)
    {
        Debug.Log("CheckLocalDatabaseForCompletedLevel before pushing");

        bool open = true, completed = true, stars = true;

        if (playerInfo.info.maps.Count > 0 && playerInfo.info.maps[mapNumber].open.Count > 0 &&
            playerInfo.info.maps[mapNumber].open.Count - 1 == playerInfo.info.maps[mapNumber].completed.Count &&
            playerInfo.info.maps[mapNumber].open.Count - 1 == playerInfo.info.maps[mapNumber].stars.Count)
        {
            // The length checks above force empty completed and stars when one level is open, so
            // only open[0] is compared; two or more open levels always reach the second branch.
            if (playerInfo.info.maps[mapNumber].open.Count == 1 &&
                playerInfo.info.maps[mapNumber].completed.Count == 0 &&
                playerInfo.info.maps[mapNumber].stars.Count == 0)
            {
                if (playerInfo.info.maps[mapNumber].open[0] != MapController.ins._LEVELS_IDs[mapNumber].levelsID[0])
                    return false;
                else
                    return true;
            }
            else if (playerInfo.info.maps[mapNumber].open.Count > 1 &&
                    playerInfo.info.maps[mapNumber].completed.Count > 0 &&
                    playerInfo.info.maps[mapNumber].stars.Count > 0)
            {
                for (int i = 0; i < playerInfo.info.maps[mapNumber].open.Count; i++)
                {
                    if (playerInfo.info.maps[mapNumber].open[i] != MapController.ins._LEVELS_IDs[mapNumber].levelsID[i])
                    {
                        open = false;
                        break;
                    }
                }

                for (int i = 0; i < playerInfo.info.maps[mapNumber].completed.Count; i++)
                {
                    if (playerInfo.info.maps[mapNumber].completed[i] != MapController.ins._LEVELS_IDs[mapNumber].levelsID[i])
                    {
                        completed = false;
                        break;
                    }
                }

                for (int i = 0; i < playerInfo.info.maps[mapNumber].stars.Count; i++)
                {
                    if (GetLevelIdForRankSystem(playerInfo.info.maps[mapNumber].stars[i]) != MapController.ins._LEVELS_IDs[mapNumber].levelsID[i])
                    {
                        stars = false;
                        break;
                    }
                }
            }
        }
        else return false;
        if (open && completed && stars)
            return true;
        else return false;
    }

    /// <summary>
    /// Rebuilds the map from its level ID order, keeping the same number of open levels and marking
    /// all but the last completed with rating 3, so earlier ratings are lost. Example: 3 open
    /// levels and level IDs [5,6,7,8] give open [5,6,7], completed [5,6] and stars ["5_3","6_3"],
    /// which passes CheckLocalDatabaseForCompletedLevel. levelsID needs at least that many entries.
    /// Nothing is saved or pushed here.
    /// </summary>
    public void FixLocalData(int mapNumber)
    {
        Debug.Log("FixLocalData");
        int totalOpenLevel = playerInfo.info.maps[mapNumber].open.Count;
        playerInfo.info.maps[mapNumber].open.Clear();
        playerInfo.info.maps[mapNumber].completed.Clear();
        playerInfo.info.maps[mapNumber].stars.Clear();

        // An empty open list is rebuilt with just the map's first level.
        if (totalOpenLevel == 0)
            totalOpenLevel = 1;

        for (int i = 0; i < totalOpenLevel; i++)
        {
            playerInfo.info.maps[mapNumber].open.Add(MapController.ins._LEVELS_IDs[mapNumber].levelsID[i]);

            if (i < totalOpenLevel - 1)
            {
                playerInfo.info.maps[mapNumber].completed.Add(MapController.ins._LEVELS_IDs[mapNumber].levelsID[i]);
                playerInfo.info.maps[mapNumber].stars.Add(MapController.ins._LEVELS_IDs[mapNumber].levelsID[i] + "_3");
            }
        }
    }

    // "0_1"
    public int GetLevelIdForRankSystem(string str)
    {
        // Returns the number before the first "_", so "12_2" gives 12. A string without "_" is
        // parsed whole, and one starting with "_" leaves tempStr empty, which makes Int32.Parse
        // throw FormatException.
        string tempStr = string.Empty;
        for (int i = 0; i < str.Length; i++)
        {
            if (str.Substring(i, 1) != "_")
            {
                tempStr += str.Substring(i, 1);
            }
            else
            {
                break;
            }
        }
        return Int32.Parse(tempStr);
    }

    // "0_1"
    public int GetStar(string str)
    {
        // Parses only the last character, so only single-digit ratings read back: "12_2" gives 2.
        return Int32.Parse(str.Substring(str.Length - 1, 1));
    }
}
