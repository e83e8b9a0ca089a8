/*
 * Checks how player progress is saved to the "fileData" file under data, read back after Restart,
 * and repaired. SetMap writes map 0 directly, bypassing the manager, and MapText renders it as
 * "open|completed|stars" so that expected states fit in one string. Facts drive the game through
 * Do clicks and PlayerInfoManager calls, then compare the in-memory info, the file text and the
 * log.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ProgressTests : GameTest
{
    /// <summary>
    /// Getters are re-read on every access, so after Restart they reach the new manager instance
    /// rather than a stale one.
    /// </summary>
    static PlayerInfoManager P { get { return PlayerInfoManager.ins; } }
    static Info I { get { return P.playerInfo.info; } }
    /// <summary>
    /// Read fresh each time, so an assertion sees whatever was last written to disk.
    /// </summary>
    string FileData { get { return File.ReadAllText(Path.Combine(data, "fileData")); } }

    /// <summary>
    /// RemoveEmptyEntries makes "" give an empty list; for example "1,2" gives [1,2].
    /// </summary>
    static List<int> L(string s) { return s.Split(',', System.StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList(); }

    static void SetMap(string open, string completed, string stars)
    {
        // Replaces map 0 wholesale, including its lists, and does not save the file.
        I.maps[0] = new Maps { open = L(open), completed = L(completed), stars = stars.Split(',', System.StringSplitOptions.RemoveEmptyEntries).ToList() };
    }

    static string MapText(int i = 0)
    {
        // For example, open [1,2], completed [1] and stars ["1_3"] give "1,2|1|1_3"; empty lists
        // give "1||".
        return string.Join(",", I.maps[i].open) + "|" + string.Join(",", I.maps[i].completed) + "|" + string.Join(",", I.maps[i].stars);
    }

    [Fact]
    public void FirstRunDefaultsAreSavedReadBackAndDeleteFileStartsAgain()
    {
        Assert.Contains("\"lastMapPlayed\":1,\"lastLevelPlayed\":0", FileData);
        Assert.Contains("\"maps\":[{\"open\":[1],\"completed\":[],\"stars\":[]}]", FileData);
        Assert.Equal((100, 5, 50), (PlayerPrefs.GetInt("mana"), PlayerPrefs.GetInt("heart"), PlayerPrefs.GetInt("gems")));
        // Expected deltas: mana 100+7=107, gems 50-5=45, hearts 5-1=4 and red zuper 0+4.
        Do("click PlayerInfoManager PlayerInfoManager.UpdateMana 7", "click PlayerInfoManager PlayerInfoManager.UpdateGems -5",
            "click PlayerInfoManager PlayerInfoManager.UpdateHeart -1", "click PlayerInfoManager PlayerInfoManager.UpdateRedZuper 4");
        P.UpdateLastLevelPlayed(1, 3);
        // Saved explicitly, so the values survive Restart.
        Do("click PlayerInfoManager PlayerInfoManager.SaveLocalFile Data");
        Restart();
        Assert.Equal((107, 4, 45, 3, 4), (I.mana, I.hearts, I.gems, I.lastLevelPlayed, I.zzLevelData.redZuper));
        // The log text is matched as spelled.
        Assert.Contains("File existsed", Log);
        Do("click PlayerInfoManager PlayerInfoManager.DeleteFile");
        Assert.False(File.Exists(Path.Combine(data, "fileData")));
        Restart();
        Assert.Equal((100, 5, 50, 0, 0), (I.mana, I.hearts, I.gems, I.lastLevelPlayed, I.zzLevelData.redZuper));
        Assert.Contains("\"lastLevelPlayed\":0", FileData);
    }

    [Fact]
    public void LevelProgressionBookkeeping()
    {
        // Star entries are "level_star", so this yields "1_2".
        P.AddCompletedAndUpdateStarLevel(1, 1, 2);
        P.AddNewOpenLevel(1, 2);
        Assert.Contains("\"maps\":[{\"open\":[1,2],\"completed\":[1],\"stars\":[\"1_2\"]}]", FileData);
        // A rating on the board is not in the file yet: the map scene's own PlayerInfoManager
        // must not read it over.
        Do("click Level_1 Button.onClick", "frames 5");
        P.AddCompletedAndUpdateStarLevel(1, 1, 3);
        Do("click BackToMapButton Button.onClick", "click YesButton Button.onClick", "frames 5");
        // Level 2 joins completed without a star entry, giving "1,2|1,2|1_3".
        P.AddNewCompletedLevel(1, 2);
        Assert.Equal("1,2|1,2|1_3", MapText());
        // Completed level 2 has no star, and the repair leaves completed as [1].
        P.FixLocalData(0);
        Assert.Equal("1,2|1|1_3", MapText());
        // Map index 1 opens level 6 and is written to the file as well.
        P.AddNewMap(1);
        Assert.Equal("6||", MapText(1));
        Assert.Contains("{\"open\":[6],\"completed\":[],\"stars\":[]}", FileData);
        Assert.Contains("XLManager PushMap 2", Log);
    }

    [Fact]
    public void BrokenProgressFileIsRepairedOnMapStart()
    {
        // Corrupts the file: open is out of order, completed is ahead of open's layout and stars
        // are below 3.
        File.WriteAllText(Path.Combine(data, "fileData"), FileData.Replace("\"open\":[1]", "\"open\":[2,1,3]")
            .Replace("\"completed\":[]", "\"completed\":[1,2]").Replace("\"stars\":[]", "\"stars\":[\"1_2\",\"2_1\"]"));
        Restart();
        // Start sorts open to 1..3 and resets each star to 3.
        Assert.Equal("1,2,3|1,2|1_3,2_3", MapText());
        Assert.Contains("\"maps\":[{\"open\":[1,2,3],\"completed\":[1,2],\"stars\":[\"1_3\",\"2_3\"]}]", FileData);
    }

    [Fact]
    public void ConfigsAreCopiedAndOverwrittenOnStart()
    {
        foreach (string kind in new[] { "Levels", "Quests" })
        {
            string copy = Path.Combine(data, "Config", kind, "Map_1_Level_1.json");
            string source = File.ReadAllText(Path.Combine(EngineHost.resourcesPath, "Config", kind, "Map_1_Level_1.json"));
            Assert.Equal(source, File.ReadAllText(copy));
            // Overwriting the copy proves that Restart copies the source again.
            File.WriteAllText(copy, "{}");
            Restart();
            Assert.Equal(source, File.ReadAllText(copy));
        }
    }

    [Fact]
    public void LevelButtonRecordsTheLevelAndLoadsTheBoard()
    {
        // Zeroed, so the assertion below proves the button set both numbers.
        MapController.mapNumber = MapController.levelNumber = 0;
        Do("click Level_1 Button.onClick", "frames 5");
        Assert.Equal("GameBoard", SceneManager.GetActiveScene().name);
        Assert.Equal((1, 1), (MapController.mapNumber, MapController.levelNumber));
        Assert.Contains("\"lastMapPlayed\":1,\"lastLevelPlayed\":1", FileData);
        Assert.Contains("LevelController : Start Map_1_Level_1", Log);
    }

    [Fact]
    public void SetInitData_AfterDeleteFileInTheSameRunGivesANewPlayersMap()
    {
        P.AddCompletedAndUpdateStarLevel(1, 1, 3);
        P.AddNewOpenLevel(1, 2);
        // The file is deleted while on the board; after AwakeFunction, returning to the map must
        // show a new player's map.
        Do("click Level_1 Button.onClick", "frames 5", "click PlayerInfoManager PlayerInfoManager.DeleteFile",
            "click PlayerInfoManager PlayerInfoManager.AwakeFunction", "click BackToMapButton Button.onClick", "click YesButton Button.onClick", "frames 5");
        Assert.Equal("_MainMap", SceneManager.GetActiveScene().name);
        Assert.Equal("1||", MapText());
    }

    /// <summary>
    /// True only when counts are equal, the levels run 1..n in order and each star's level matches
    /// its position; "2,1" fails on order and "3_1" on the star's level.
    /// </summary>
    [Theory]
    [InlineData("1,2", "1,2", "1_3,2_1", true)]
    [InlineData("2,1", "1,2", "1_3,2_1", false)]
    [InlineData("1,2", "1,3", "1_3,2_1", false)]
    [InlineData("1,2", "1,2", "1_3,3_1", false)]
    [InlineData("1,2", "1", "1_3", false)]
    [InlineData("", "", "", false)]
    public void CheckLocalDatabaseForOpenLevel_NeedsEqualCountsInLevelOrder(string open, string completed, string stars, bool ok)
    {
        SetMap(open, completed, stars);
        Assert.Equal(ok, P.CheckLocalDatabaseForOpenLevel(0));
    }

    /// <summary>
    /// Open must hold exactly one more level than completed, all in order, so "1,2|1,2" fails.
    /// </summary>
    [Theory]
    [InlineData("1", "", "", true)]
    [InlineData("2", "", "", false)]
    [InlineData("1,2", "1", "1_3", true)]
    [InlineData("1,3", "1", "1_3", false)]
    [InlineData("1,2", "2", "1_3", false)]
    [InlineData("1,2", "1", "2_3", false)]
    [InlineData("1,2", "1,2", "1_3,2_3", false)]
    public void CheckLocalDatabaseForCompletedLevel_NeedsOneMoreOpenInLevelOrder(string open, string completed, string stars, bool ok)
    {
        SetMap(open, completed, stars);
        Assert.Equal(ok, P.CheckLocalDatabaseForCompletedLevel(0));
    }

    /// <summary>
    /// Rows cover raising a star (1_1 to 1_3), repeating the same star with no change, appending a
    /// new level, filling gap level 2 with 3 stars before 3_2, and sorting "2,1".
    /// </summary>
    [Theory]
    [InlineData("1,2|1|1_1", 1, 3, "1,2|1|1_3")]
    [InlineData("1,2|1|1_3", 1, 3, "1,2|1|1_3")]
    [InlineData("1,2|1|1_3", 2, 2, "1,2|1,2|1_3,2_2")]
    [InlineData("1,2,3|1|1_3", 3, 2, "1,2,3|1,2,3|1_3,2_3,3_2")]
    [InlineData("2,1||", 1, 3, "1,2|1|1_3")]
    public void AddCompletedAndUpdateStarLevel_Branches(string before, int level, int star, string after)
    {
        string[] m = before.Split('|');
        SetMap(m[0], m[1], m[2]);
        P.AddCompletedAndUpdateStarLevel(1, level, star);
        Assert.Equal(after, MapText());
    }

    /// <summary>
    /// A null expectation means the map is left unchanged and no "LocalMapData" report appears;
    /// otherwise levels are rebuilt as 1..n with completed stars set to 3, for example "1,2|1,2"
    /// becomes completed "1,2,3,4" when open has five levels.
    /// </summary>
    [Theory]
    [InlineData("1,2,3,4,5", "1,2,3,4,5", "1_3,2_2,3_1,4_3,5_2", null)]
    [InlineData("1,2,3,5,4", "1,2,3,4,5", "1_3,2_2,3_1,4_3,5_2", "1,2,3,4,5|1,2,3,4|1_3,2_3,3_3,4_3")]
    [InlineData("1,2,3,4,5", "1,2,3,4", "1_1,2_2,3_3,4_1", null)]
    [InlineData("1,2,3,4,5", "1,2,3,4", "1_1,2_2,3_3,5_1", "1,2,3,4,5|1,2,3,4|1_3,2_3,3_3,4_3")]
    [InlineData("1,2,3,4,5", "1,2", "1_3,2_3", "1,2,3,4,5|1,2,3,4|1_3,2_3,3_3,4_3")]
    [InlineData("1,2", "1", "1_2", null)]
    [InlineData("2,1", "1", "1_2", "1,2|1|1_3")]
    [InlineData("1,2", "", "", "1,2|1|1_3")]
    [InlineData("", "", "", "1||")]
    [InlineData("1,2,3,4,5,6", "", "", null)]
    public void CheckLocalDatabase_KeepsTheTwoShapesAndRebuildsTheRest(string open, string completed, string stars, string fixedTo)
    {
        SetMap(open, completed, stars);
        string before = MapText();
        XLCheckData.ins.CheckLocalDatabase(0);
        Assert.Equal(fixedTo ?? before, MapText());
        // A report entry appears exactly when a rebuild happened.
        Assert.Equal(fixedTo != null, XLCheckData.ins.statusReport.ContainsKey("LocalMapData"));
        // A rebuild is also written to the file.
        if (fixedTo != null)
            Assert.Contains("\"open\":[" + fixedTo.Split('|')[0] + "]", FileData);
    }
}
