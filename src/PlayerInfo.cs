/*
 * Serializable data shapes for player progress: the PlayerInfo asset holds one Info, which carries
 * currencies, the last played position, zuper unlock data and per-map level lists.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "PlayerInfo", order = 1)]
[System.Serializable]
public class PlayerInfo : ScriptableObject
{
    public Info info;
}

[System.Serializable]
public class Info
{
    /// <summary>
    /// PlayerInfoManager stores these three in PlayerPrefs rather than in its JSON file.
    /// </summary>
    public int mana;
    public int hearts;
    public int gems;
    public int lastMapPlayed;
    public int lastLevelPlayed;
    public bool unlockNewZuper;
    public string nameOfNewZuper = string.Empty;
    public ZZLevelData zzLevelData;
    public bool useTesMapsOption;
    public List<TestMaps> testMaps;
    public List<Maps> maps;
}

[System.Serializable]
public class ZZLevelData
{
    public int greenZuper;
    public int redZuper;
    public int purpleZuper;
    public int blueZuper;
    public int whiteZuper;
    public int brownZuper;

    public bool isGreenUnLocked;
    public bool isRedUnLocked;
    public bool isPurpleUnLocked;
    public bool isBlueUnLocked;
    public bool isWhiteUnLocked;
    public bool isBrownUnLocked;

    public int greenLvl;
    public int redLvl;
    public int purpleLvl;
    public int blueLvl;
    public int whiteLvl;
    public int brownLvl;
}

[System.Serializable]
public class TestMaps
{
    public int numberOfLevelsOpen;
}

[System.Serializable]
public class Maps
{
    /// <summary>
    /// open, completed and stars are read as parallel lists whose position i matches the map's i-th
    /// level ID; each stars entry is a string "levelID_rating" such as "12_2".
    /// </summary>
    public List<int> open;
    public List<int> completed;
    public List<string> stars;
}
