using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The world map: which map is shown and which level is being played.
/// </summary>
public class MapController : MonoBehaviour
{
    public static MapController ins;

    /// <summary>
    /// The level being played, read by the board. Both are 1-based.
    /// </summary>
    public static int mapNumber;
    public static int levelNumber;

    /// <summary>
    /// The map shown, 1-based.
    /// </summary>
    public int _mapNumber = 1;

    /// <summary>
    /// One entry per map, in map order. Each holds the level ids of that map in play order.
    /// </summary>
    public List<LevelsIDs> _LEVELS_IDs;

    void Awake()
    {
        ins = this;
    }

    /// <summary>
    /// Shows the map of the last level played and repairs its local data if needed.
    /// </summary>
    public void AwakeFunction()
    {
        Debug.Log("MapController AwakeFunction");
        _mapNumber = PlayerInfoManager.ins.playerInfo.info.lastMapPlayed;
        XLCheckData.ins.CheckLocalDatabase(_mapNumber - 1);

        if (PlayerInfoManager.ins.isBackToMap)
        {
            PlayerInfoManager.ins.isBackToMap = false;
            SoundManager.ins.PlayMapMusic();
        }
    }

    /// <summary>
    /// Level button handler: plays level levelID of the map shown.
    /// </summary>
    public void PlayLevel(int levelID)
    {
        Debug.Log("MapController PlayLevel " + levelID);
        mapNumber = _mapNumber;
        levelNumber = levelID;
        PlayerInfoManager.ins.UpdateLastLevelPlayed(mapNumber, levelNumber);
        PlayerInfoManager.ins.SaveLocalFile("LastLevelPlayed");
        SceneManager.LoadScene("GameBoard");
    }
}

[System.Serializable]
public class LevelsIDs
{
    public List<int> levelsID;
}
