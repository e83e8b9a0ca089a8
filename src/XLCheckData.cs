/*
 * Keeps a player's map progress, last-played level and zuper level data consistent between the
 * local save, the level reference in MapController and the player's private cloud storage.
 * CheckLocalDatabase compares the local open, completed and stars lists for one map against the
 * reference level IDs and rebuilds them through FixLocalData when they do not fit.
 * CheckServerDatabase starts three asynchronous reads. Each read that finds its key missing, or
 * finds its map wrong, writes local data back, and its success callback sets one of three flags.
 * Update waits for all three flags, then uploads the statusReport entries gathered during the
 * round as the Status value.
 */
using System.Collections.Generic;
using UnityEngine;
using CotcSdk;

/// <summary>
/// Awake publishes the instance through the static ins, so a second instance replaces the first as
/// the one reachable there.
/// </summary>
public class XLCheckData : MonoBehaviour
{
    public static XLCheckData ins = null;
    private string _databaseStatus;

    /// <summary>
    /// Each flag is set by the success callback of one server read or of the write that repairs it,
    /// and is read by Update; all three are cleared together by Update after the status upload and
    /// by CheckServerDatabase when a round starts.
    /// </summary>
    private bool isMapDone = false, isLastPlayDone = false, isZZLevelDataDone = false;

    private void Awake()
    {
        ins = this;
    }

    /// <summary>
    /// Keys name which data was found missing or wrong (LocalMapData, ServerMapData, LastPlay,
    /// ZZLevelData) and values hold a short verdict with the local time; Dictionary.Add throws
    /// ArgumentException if a key is added twice before the next Clear.
    /// </summary>
    public Dictionary<string, string> statusReport = new Dictionary<string, string>();

    private void Update()
    {
        // Polls every frame because the three requests complete in callbacks in no fixed order;
        // only the frame where all three have reported success sends the status.
        if ((isMapDone && isLastPlayDone && isZZLevelDataDone))
        {
            LabelUserThatHasMapEdited();
            // Resetting the flags right away makes the upload happen once per round rather than on
            // every following frame.
            isMapDone = false;
            isLastPlayDone = false;
            isZZLevelDataDone = false;
        }

    }

    /// <summary>
    /// Reads the level ID from the front of a star entry of the form id_stars by collecting
    /// characters up to the first underscore, so "12_3" gives 12. A string with no underscore is
    /// parsed whole; an empty result or non-digit characters make int.Parse throw FormatException.
    /// </summary>
    public int GetIdFromStars(string str)
    {
        string idText = string.Empty;
        for (int i = 0; i < str.Length; i++)
        {
            if (str.Substring(i, 1) != "_")
                idText = idText + str.Substring(i, 1);
            else
                break;
        }
        return int.Parse(idText);
    }

    /// <summary>
    /// Rebuilds one map's local progress from the reference level order, keeping only how far the
    /// player had got, which is the count of opened levels. The first counter levels become open,
    /// and all but the last of them are completed with three stars each; the result is then saved.
    /// </summary>
    private void FixLocalData(int mapNumber)
    {
        
        Debug.Log("FixLocalData");
        // CheckLocalDatabase clears statusReport first and calls this at most once, so this key is
        // added only once per check.
        statusReport.Add("LocalMapData", "Wrong "+System.DateTime.Now.ToString());
        // The count is read before the lists are cleared because it is the only value carried
        // over.
        int counter = PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count;
        PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Clear();
        PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed.Clear();
        PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars.Clear();
        // An empty open list still yields one open level, so the map's first level stays playable.
        if (counter == 0)
            counter = 1;
        // With counter 3 and reference IDs 7, 8, 9, open becomes 7, 8, 9, completed becomes 7, 8
        // and stars becomes "7_3", "8_3". CheckLocalDatabase only calls this when open.Count is at
        // most levelsID.Count, which keeps index i inside the reference list.
        for (int i = 0; i < counter; i++)
        {
            PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Add(MapController.ins._LEVELS_IDs[mapNumber].levelsID[i]);
            if (i < counter - 1)
            {
                PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed.Add(MapController.ins._LEVELS_IDs[mapNumber].levelsID[i]);
                PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars.Add(MapController.ins._LEVELS_IDs[mapNumber].levelsID[i].ToString() + "_" + 3);
            }
        }
        // Persists the rebuilt lists under the Map save.
        PlayerInfoManager.ins.SaveLocalFile("Map");
    }
    /// <summary>
    /// Checks one map's local lists, indexed from 0, against the reference IDs. Two shapes count as
    /// valid: every level open, completed and starred, or n open levels with the first n-1
    /// completed and starred. In both, each element must match the reference ID at the same
    /// position. Any other shape, or a mismatch, calls FixLocalData. An open list longer than the
    /// reference list matches no branch and is left unchanged.
    /// </summary>
    public void CheckLocalDatabase(int mapNumber)
    {
        // Clearing first means the report holds only this check's results.
        statusReport.Clear();
        Debug.Log("CheckLocalDatabase " + mapNumber);
        // The flags start true, and each comparison loop clears its own flag at the first
        // mismatch.
        bool isOpenLocalEqualToReference = true;
        bool isCompletedLocalEqualToReference = true;
        bool isStarsLocalEqualToReference = true;

        if (PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count == (MapController.ins._LEVELS_IDs[mapNumber].levelsID.Count))
        {
            // All levels completed: the three lists must have the same length as the reference
            // list.
            if (PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count == PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed.Count && PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count == PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars.Count)
            {
                for (int i = 0; i < PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count; i++)
                {
                    // Position-by-position comparison; the equal counts checked above keep i
                    // inside every list.
                    if (PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open[i] == MapController.ins._LEVELS_IDs[mapNumber].levelsID[i])
                    {

                    }
                    else
                    {
                        isOpenLocalEqualToReference = false;
                        break;
                    }
                }
                for (int i = 0; i < PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed.Count; i++)
                {
                    if (PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed[i] == MapController.ins._LEVELS_IDs[mapNumber].levelsID[i])
                    {
                    }
                    else
                    {
                        isCompletedLocalEqualToReference = false;
                        break;
                    }
                }
                for (int i = 0; i < PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars.Count; i++)
                {
                    // Star entries are compared through the ID before the underscore; the star
                    // count after it is not checked.
                    if (GetIdFromStars(PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars[i]) == MapController.ins._LEVELS_IDs[mapNumber].levelsID[i])
                    {
                    }
                    else
                    {
                        isStarsLocalEqualToReference = false;
                        break;
                    }
                }
                if (!isOpenLocalEqualToReference || !isCompletedLocalEqualToReference || !isStarsLocalEqualToReference)
                {
                    Debug.Log("fix");
                    FixLocalData(mapNumber);
                }
            }
            else
            {
                Debug.Log("fix insted");
                // Last level open but not yet completed: one more open entry than completed and
                // star entries. An empty open list fails the first test and is rebuilt.
                if (PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count > 0 && PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count - 1 == PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed.Count && PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count - 1 == PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars.Count)
                {
                    for (int i = 0; i < PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count; i++)
                    {
                        if (PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open[i] == MapController.ins._LEVELS_IDs[mapNumber].levelsID[i])
                        {

                        }
                        else
                        {
                            isOpenLocalEqualToReference = false;
                            break;
                        }
                    }
                    for (int i = 0; i < PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed.Count; i++)
                    {
                        if (PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed[i] == MapController.ins._LEVELS_IDs[mapNumber].levelsID[i])
                        {
                        }
                        else
                        {
                            isCompletedLocalEqualToReference = false;
                            break;
                        }
                    }
                    for (int i = 0; i < PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars.Count; i++)
                    {
                        if (GetIdFromStars(PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars[i]) == MapController.ins._LEVELS_IDs[mapNumber].levelsID[i])
                        {
                        }
                        else
                        {
                            isStarsLocalEqualToReference = false;
                            break;
                        }
                    }
                    if (!isOpenLocalEqualToReference || !isCompletedLocalEqualToReference || !isStarsLocalEqualToReference)
                    {
                        Debug.Log("fix");
                        FixLocalData(mapNumber);
                    }
                }
                else
                {
                    Debug.Log("fix");
                    FixLocalData(mapNumber);
                }
            }
        }
        else if (PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count < (MapController.ins._LEVELS_IDs[mapNumber].levelsID.Count))
        {

            // Same valid shape as above for a map not yet opened through to its last level, for
            // example 3 of 5 levels open with 2 completed and 2 starred.
            if (PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count > 0 && PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count - 1 == PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed.Count && PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count - 1 == PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars.Count)
            {
                for (int i = 0; i < PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count; i++)
                {
                    if (PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open[i] == MapController.ins._LEVELS_IDs[mapNumber].levelsID[i])
                    {

                    }
                    else
                    {
                        isOpenLocalEqualToReference = false;
                        break;
                    }
                }
                for (int i = 0; i < PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed.Count; i++)
                {
                    if (PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed[i] == MapController.ins._LEVELS_IDs[mapNumber].levelsID[i])
                    {
                    }
                    else
                    {
                        isCompletedLocalEqualToReference = false;
                        break;
                    }
                }
                for (int i = 0; i < PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars.Count; i++)
                {
                    if (GetIdFromStars(PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars[i]) == MapController.ins._LEVELS_IDs[mapNumber].levelsID[i])
                    {
                    }
                    else
                    {
                        isStarsLocalEqualToReference = false;
                        break;
                    }
                }
                if (!isOpenLocalEqualToReference || !isCompletedLocalEqualToReference || !isStarsLocalEqualToReference)
                {
                    Debug.Log("fix");
                    FixLocalData(mapNumber);
                }
            }
            else
            {
                // Any other count combination, including an empty open list, is rebuilt.
                Debug.Log("fix");
                FixLocalData(mapNumber);
            }
        }
    }
    /// <summary>
    /// Starts one verification round for the cloud copy, and returns without touching the report or
    /// the flags when XLManager reports no connection. Since it clears statusReport, entries from
    /// an earlier CheckLocalDatabase call are dropped before the upload.
    /// </summary>
    public void CheckServerDatabase(int mapNumber)
    {
        if (!XLManager.ins.CheckConnection())
            return;
        statusReport.Clear();
        // A round where a request failed left the other flags set; this round starts from none.
        isMapDone = isLastPlayDone = isZZLevelDataDone = false;
        // The three requests run concurrently; none depends on another, and Update joins them
        // through the flags. Without a logged-in gamer the reads return early and leave their
        // flags false, so no status is sent.
        PullLastLevelPlayed();
        PullZZLevelData();
        PullMapDataAndCheckIsEqualToLocal(mapNumber);
    }
    /// <summary>
    /// Reads the map's value from the private domain. It compares each server list against the
    /// reference IDs, and that list's length against the matching local list. Any mismatch, or a
    /// missing LevelsOpened, deletes the server value and rewrites it from local data; a fully
    /// matching value sets isMapDone at once.
    /// </summary>
    private void PullMapDataAndCheckIsEqualToLocal(int mapNumber)
    {
        Debug.Log("PullMapDataAndCheckIsEqualToLocal");
        // Server keys are 1-based while mapNumber is a 0-based index: map 0 is stored as Map_1.
        string mapName = "Map_" + (mapNumber + 1).ToString();
        XLCloudFeatures.gamer.GamerVfs.Domain("private").GetValue(mapName).Done(delegate (Bundle getUserValueRes)
        {
            Debug.Log("Map data get: " + getUserValueRes);
            // The response nests the value under result and then under the key name.
            Bundle resultData = getUserValueRes["result"];
            Bundle mapData = resultData[mapName];
            bool isListOpenLocalEqualReference = true;  // we assume that data is equal
            bool isListCompletedLocalEqualReference = true;  // we assume that data is equal
            bool isListStarsLocalEqualReference = true;  // we assume that data is equal
            if (mapData.Has("LevelsOpened"))
            {
                Debug.Log("Has LevelsOpened");
                Bundle LevelsOpened = mapData["LevelsOpened"];
                Dictionary<string, Bundle> openedLevels = LevelsOpened.AsDictionary();
                // Server lists are objects keyed Level_1 to Level_n, the layout ReCreateMap
                // writes; a length different from the local open list is treated as wrong without
                // comparing elements.
                if (openedLevels.Count == PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count)
                {
                    for (int i = 0; i < openedLevels.Count; i++)
                    {
                        // A missing Level_i key counts as a mismatch, as does an ID differing from
                        // the reference at the same position.
                        if (openedLevels.ContainsKey("Level_" + (i + 1).ToString()))
                        {
                            if (openedLevels["Level_" + (i + 1).ToString()].AsInt(0) == MapController.ins._LEVELS_IDs[mapNumber].levelsID[i])
                            {

                            }
                            else
                            {
                                isListOpenLocalEqualReference = false;
                                break;
                            }
                        }
                        else
                        {
                            isListOpenLocalEqualReference = false;
                            break;
                        }
                    }
                }
                else
                {
                    Debug.Log("Delete Map because listOpen != local open");
                    // The helper takes the 1-based map number, hence mapNumber + 1.
                    DeleteMapUserAndRecreateIt(mapNumber + 1);
                    return;
                }
                if (!isListOpenLocalEqualReference)
                {
                    Debug.Log("Delete Map because listOpen wrong");
                    DeleteMapUserAndRecreateIt(mapNumber + 1);
                    return;
                }
                // With neither a completed nor a star list on the server, only a map with a single
                // opened level is accepted, which matches a fresh map where nothing is completed
                // yet.
                if (!mapData.Has("LevelsCompleted") && !mapData.Has("LevelsStars"))
                {
                    if (openedLevels.Count > 1)
                    {
                        Debug.Log("Delete Map because listStars does not exist");
                        DeleteMapUserAndRecreateIt(mapNumber + 1);
                        return;
                    }
                }
                else if (mapData.Has("LevelsCompleted"))
                {
                    // LevelsCompleted is checked the same way as LevelsOpened. LevelsStars is only
                    // examined inside this branch, so a value with stars but no completed list
                    // passes without a star check.
                    Debug.Log("Has LevelsCompleted");
                    Bundle LevelsCompleted = mapData["LevelsCompleted"];
                    Dictionary<string, Bundle> completedLevels = LevelsCompleted.AsDictionary();

                    if (completedLevels.Count == PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed.Count)
                    {
                        for (int i = 0; i < completedLevels.Count; i++)
                        {
                            if (completedLevels.ContainsKey("Level_" + (i + 1).ToString()))
                            {
                                if (completedLevels["Level_" + (i + 1).ToString()].AsInt(0) == MapController.ins._LEVELS_IDs[mapNumber].levelsID[i])
                                {

                                }
                                else
                                {
                                    isListCompletedLocalEqualReference = false;
                                    break;
                                }
                            }
                            else
                            {
                                isListCompletedLocalEqualReference = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        Debug.Log("Delete Map because listComplete != local complete");
                        DeleteMapUserAndRecreateIt(mapNumber + 1);
                        return;
                    }
                    if (!isListCompletedLocalEqualReference)
                    {
                        Debug.Log("Delete Map because listComplete wrong");
                        DeleteMapUserAndRecreateIt(mapNumber + 1);
                        return;
                    }
                    // A completed list without a star list is accepted as it stands.
                    if (mapData.Has("LevelsStars"))
                    {
                        Debug.Log("Has LevelsStars");
                        Bundle LevelsStars = mapData["LevelsStars"];
                        Dictionary<string, Bundle> starredLevels = LevelsStars.AsDictionary();

                        if (starredLevels.Count == PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars.Count)
                        {
                            for (int i = 0; i < starredLevels.Count; i++)
                            {
                                if (starredLevels.ContainsKey("Level_" + (i + 1).ToString()))
                                {
                                    // Star entries are strings such as "7_3"; only the ID before
                                    // the underscore is compared.
                                    if (GetIdFromStars(starredLevels["Level_" + (i + 1).ToString()]) == MapController.ins._LEVELS_IDs[mapNumber].levelsID[i])
                                    {

                                    }
                                    else
                                    {
                                        isListStarsLocalEqualReference = false;
                                        break;
                                    }
                                }
                                else
                                {
                                    isListStarsLocalEqualReference = false;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            Debug.Log("Delete Map because listStars != local stars");
                            DeleteMapUserAndRecreateIt(mapNumber + 1);
                            return;
                        }
                        if (!isListStarsLocalEqualReference)
                        {
                            Debug.Log("Delete Map because listStars wrong");
                            DeleteMapUserAndRecreateIt(mapNumber + 1);
                            return;
                        }
                    }
                    else
                    {
                        
                    }

                }
            }
            else
            {
                Debug.Log("Delete Map because ListOpen does not exist");
                DeleteMapUserAndRecreateIt(mapNumber + 1);
                return;
            }
            // Reached only when every present list matched; the delete-and-recreate paths return
            // earlier and leave isMapDone to ReCreateMap's success callback.
            isMapDone = true;
        }, delegate (System.Exception ex)
        {
            Debug.Log(mapName+"does not exist");
            // Only a KeyNotFound server error leads to recreating the map from local data. Any
            // other failure leaves isMapDone false, so Update sends no status for this round.
            CotcException cotc_ex = (CotcException)ex;
            // This will almost always be a CotcException
            if (cotc_ex.ServerData["name"] == "KeyNotFound")
            {
                statusReport.Add("ServerMapData", "Map_" + (mapNumber + 1).ToString() + " NotExist " + System.DateTime.Now.ToString());
                ReCreateMap(mapNumber);
            }
            else
            {

            }
        });
    }

    /// <summary>
    /// Takes the 1-based map number used in server keys. The status entry is recorded before the
    /// login check, so it stays in the report even when the delete cannot run. The delete must
    /// succeed before ReCreateMap is called with the 0-based index.
    /// </summary>
    private void DeleteMapUserAndRecreateIt(int mapNumber)
    {
        Debug.Log("DeleteMapUserAndRecreateIt");
        statusReport.Add("ServerMapData", "Map_" + mapNumber.ToString() + " Wrong"+System.DateTime.Now.ToString());
        if (!XLCloudFeatures.IsGamerLoggedIn())
            return;/// I can not do more action without being authentified
        string mapName = "Map_" + (mapNumber).ToString();
        XLCloudFeatures.gamer.GamerVfs.Domain("private").DeleteValue(mapName).Done(delegate (Done deleteUserValueRes)
        {
            Debug.Log("User data deleted: " + deleteUserValueRes);
            Debug.Log("Recreate Map Database ***");
            // mapNumber - 1 undoes the + 1 added by the caller, so Map_2 is rebuilt from local map
            // index 1.
            ReCreateMap(mapNumber - 1);
        }, delegate (System.Exception ex)
        {
            CotcException cotc_ex = (CotcException)ex;
            // After a failed delete no recreation follows and isMapDone stays false.
            Debug.LogError("Could not delete user data due to error: " + cotc_ex.ErrorCode + " (" + cotc_ex.ErrorInformation + ")");
        });
    }


    /// Recreate Map Database for new player or user connected on a new mobile
    public void ReCreateMap(int mapNumber)
    {
        // Takes the 0-based local index. Writes the local open, completed and stars lists as
        // objects keyed Level_1 to Level_n under the map's key, leaving out any list that is
        // empty.
        Debug.Log("ReCreateMap");
        if (!XLCloudFeatures.IsGamerLoggedIn())
            return;/// I can not do more action without being authentified
        
        Bundle data = Bundle.CreateObject();
        // With no local maps at all nothing is written and isMapDone is not set.
        if (PlayerInfoManager.ins.playerInfo.info.maps.Count > 0)
        {
            string mapName = "Map_" + (mapNumber + 1).ToString();
            if (PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count > 0)
            {
                Bundle userData = Bundle.CreateObject();
                for (var i = 0; i < PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open.Count; i++)
                {
                    // Positions become 1-based keys: open[0] is stored as Level_1, the layout
                    // PullMapDataAndCheckIsEqualToLocal reads back.
                    userData["Level_" + (i + 1).ToString()] = new Bundle(PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].open[i]);
                }
                data["LevelsOpened"] = userData;
            }
            if (PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed.Count > 0)
            {
                Bundle userData = Bundle.CreateObject();
                for (var i = 0; i < PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed.Count; i++)
                {
                    userData["Level_" + (i + 1).ToString()] = new Bundle(PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].completed[i]);
                }
                data["LevelsCompleted"] = userData;
            }
            if (PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars.Count > 0)
            {
                Bundle userData = Bundle.CreateObject();
                for (var i = 0; i < PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars.Count; i++)
                {
                    // Star entries are stored as the same id_stars strings kept locally.
                    userData["Level_" + (i + 1).ToString()] = new Bundle(PlayerInfoManager.ins.playerInfo.info.maps[mapNumber].stars[i]);
                }
                data["LevelsStars"] = userData;
            }
            XLCloudFeatures.gamer.GamerVfs.Domain("private").SetValue(mapName, data).Done(delegate (Done setUserValueRes)
            {
                Debug.Log("Map Recreated : " + setUserValueRes);

                Debug.Log("UpdateTheMainMap from Map Recreated");
                // A successful write counts as a finished map check for the round.
                isMapDone = true;
            }, delegate (System.Exception ex)
            {
                CotcException cotc_ex = (CotcException)ex;
                Debug.Log("XL Could not set user data due to error: " + cotc_ex.ErrorCode + " (" + cotc_ex.ErrorInformation + ")");
            });
        }
    }

    /// <summary>
    /// Only checks that a LastPlay value exists; its contents are not read. A missing key is filled
    /// from local data, and the success of that copy sets the flag instead.
    /// </summary>
    private void PullLastLevelPlayed()
    {
        if (!XLCloudFeatures.IsGamerLoggedIn())
            return;
        XLCloudFeatures.gamer.GamerVfs.Domain("private").GetValue("LastPlay").Done(delegate (Bundle getUserValueRes)
        {
            isLastPlayDone = true;
        }, delegate (System.Exception ex)
        {
            CotcException cotc_ex = (CotcException)ex;
            // This will almost always be a CotcException
            if (cotc_ex.ServerData["name"] == "KeyNotFound")
            {
                statusReport.Add("LastPlay", "NotExist "+ System.DateTime.Now.ToString());
                CopyLastLevelPlayed();
            }
            else
            {

            }
            // This log runs on every failure, including KeyNotFound, where the copy has already
            // been started.
            Debug.Log("XL Could not set user data due to error: " + cotc_ex.ErrorCode + " (" + cotc_ex.ErrorInformation + ")");
        });
    }
    
    /// <summary>
    /// Stores the local last map and level as one object with MapId and LevelId fields; its success
    /// sets isLastPlayDone.
    /// </summary>
    public void CopyLastLevelPlayed()
    {
        
        if (!XLCloudFeatures.IsGamerLoggedIn())
            return;/// I can not do more action without being authentified
        Bundle bundle = Bundle.CreateObject("MapId", PlayerInfoManager.ins.playerInfo.info.lastMapPlayed, "LevelId", PlayerInfoManager.ins.playerInfo.info.lastLevelPlayed);
        XLCloudFeatures.gamer.GamerVfs.Domain("private").SetValue("LastPlay", bundle).Done(delegate (Done setUserValueRes)
        {
            Debug.Log("Copy LastPlay data set: " + setUserValueRes);
            isLastPlayDone = true;
        }, delegate (System.Exception ex)
        {
            CotcException cotc_ex = (CotcException)ex;
            Debug.Log("XL Could not set user data due to error: " + cotc_ex.ErrorCode + " (" + cotc_ex.ErrorInformation + ")");
        });
        
    }


    /// <summary>
    /// Same existence check as PullLastLevelPlayed, for the zuper data. Only KeyNotFound leads to a
    /// copy; other failures leave isZZLevelDataDone false.
    /// </summary>
    private void PullZZLevelData()
    {
        if (!XLCloudFeatures.IsGamerLoggedIn())
            return;
        XLCloudFeatures.gamer.GamerVfs.Domain("private").GetValue("ZZLevelData").Done(delegate (Bundle getUserValueRes)
        {
            Debug.Log("ZZLevelData exist");
            isZZLevelDataDone = true;
        }, delegate (System.Exception ex)
        {
            Debug.Log("ZZLevelData not exist");
            CotcException cotc_ex = (CotcException)ex;
            // This will almost always be a CotcException
            if (cotc_ex.ServerData["name"] == "KeyNotFound")
            {
                statusReport.Add("ZZLevelData", "NotExist " + System.DateTime.Now.ToString());
                CopyZZLevelData();
            }
            else
            {

            }
        });
    }
    /// <summary>
    /// Writes one object per colour (Green, Red, Purple, Blue, White, Brown), each holding the
    /// local unlocked flag and value, so the server value has six entries of the same shape.
    /// </summary>
    public void CopyZZLevelData()
    {
        if (!XLCloudFeatures.IsGamerLoggedIn())
            return;/// I can not do more action without being authentified
        Bundle data = Bundle.CreateObject();
        Bundle greenzuper = Bundle.CreateObject();
        greenzuper["unlocked"] = PlayerInfoManager.ins.playerInfo.info.zzLevelData.isGreenUnLocked;
        greenzuper["value"] = PlayerInfoManager.ins.playerInfo.info.zzLevelData.greenZuper;
        data["Green"] = greenzuper;

        Bundle redzuper = Bundle.CreateObject();
        redzuper["unlocked"] = PlayerInfoManager.ins.playerInfo.info.zzLevelData.isRedUnLocked;
        redzuper["value"] = PlayerInfoManager.ins.playerInfo.info.zzLevelData.redZuper;
        data["Red"] = redzuper;

        Bundle purplezuper = Bundle.CreateObject();
        purplezuper["unlocked"] = PlayerInfoManager.ins.playerInfo.info.zzLevelData.isPurpleUnLocked;
        purplezuper["value"] = PlayerInfoManager.ins.playerInfo.info.zzLevelData.purpleZuper;
        data["Purple"] = purplezuper;

        Bundle bluezuper = Bundle.CreateObject();
        bluezuper["unlocked"] = PlayerInfoManager.ins.playerInfo.info.zzLevelData.isBlueUnLocked;
        bluezuper["value"] = PlayerInfoManager.ins.playerInfo.info.zzLevelData.blueZuper;
        data["Blue"] = bluezuper;

        Bundle whitezuper = Bundle.CreateObject();
        whitezuper["unlocked"] = PlayerInfoManager.ins.playerInfo.info.zzLevelData.isWhiteUnLocked;
        whitezuper["value"] = PlayerInfoManager.ins.playerInfo.info.zzLevelData.whiteZuper;
        data["White"] = whitezuper;

        Bundle brownzuper = Bundle.CreateObject();
        brownzuper["unlocked"] = PlayerInfoManager.ins.playerInfo.info.zzLevelData.isBrownUnLocked;
        brownzuper["value"] = PlayerInfoManager.ins.playerInfo.info.zzLevelData.brownZuper;
        data["Brown"] = brownzuper;
        XLCloudFeatures.gamer.GamerVfs.Domain("private").SetValue("ZZLevelData", data).Done(delegate (Done setUserValueRes)
        {
            Debug.Log("Init ZZLeveldata: " + setUserValueRes);
            isZZLevelDataDone = true;
        }, delegate (System.Exception ex)
        {
            CotcException cotc_ex = (CotcException)ex;
            Debug.Log("XL Could not set user data due to error: " + cotc_ex.ErrorCode + " (" + cotc_ex.ErrorInformation + ")");
        });
    }

    /// <summary>
    /// Uploads the round's report only when something was recorded. Each report key becomes a field
    /// of the Status value, so a round with no findings writes nothing and leaves any earlier
    /// Status in place.
    /// </summary>
    private void LabelUserThatHasMapEdited()
    {
        Debug.Log("LabelUserThatHasMapEdited");
        if (!XLCloudFeatures.IsGamerLoggedIn())
            return;/// I can not do more action without being authentified
        if (statusReport.Count <= 0)
        {
            Debug.Log("No error");
            return;
        }
        Bundle data = Bundle.CreateObject();
        foreach (KeyValuePair<string, string> k in statusReport)
        {
            Debug.Log(k.Key);
            data[k.Key] = k.Value;
        }
        // A failed upload is only logged; Update has already reset the flags, so this report is
        // not sent again unless a later round records its findings anew.
        XLCloudFeatures.gamer.GamerVfs.Domain("private").SetValue("Status", data).Done(delegate (Done setUserValueRes)
        {
            Debug.Log("MapEdited set: " + setUserValueRes);
        }, delegate (System.Exception ex)
        {
            CotcException cotc_ex = (CotcException)ex;
            Debug.Log("XL Could not set user data due to error: " + cotc_ex.ErrorCode + " (" + cotc_ex.ErrorInformation + ")");
        });

    }
}
