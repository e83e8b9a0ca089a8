/*
 * Tests level 1 of map 1 on the game board, which the constructor enters from the map's Level_1
 * button before every test. Cells are written as "x,y" strings. Cell parses them, Cells prints
 * them, and Screen turns them into pixel positions, so moves and Zuper drags run as host mouse
 * commands. Each test then checks LevelController's model layers, move count, selections and
 * particles, or the UI panels, music and logged analytics events. Route runs BFSAlgorythm on a
 * grid of equal values, and Marked scans three model layers for zoonies flagged for a Zuper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static MathTools;

/// <summary>The game board: level Map_1_Level_1 played from the map's Level_1 button.</summary>
public class BoardTests : GameTest
{
    public BoardTests()
    {
        // The base constructor has already started the map, so this click puts every test on the
        // board, and the five frames let the scene switch finish before LevelController.ins is
        // read.
        Do("click Level_1 Button.onClick", "frames 5");
    }

    /// <summary>
    /// Read on every use, so it always gives the controller of the scene that is loaded now.
    /// </summary>
    static LevelController Board { get { return LevelController.ins; } }

    /// <summary>
    /// Writes cells as "x,y" joined by single spaces, in the sequence's own order, so results
    /// compare straight against the InlineData strings; an empty sequence gives "".
    /// </summary>
    static string Cells(IEnumerable<IntVector2> cells)
    {
        return string.Join(" ", cells.Select(c => c.x + "," + c.y));
    }

    static IntVector2 Cell(string xy)
    {
        // Nothing is checked: a string without a comma or with a non-number throws, while
        // negatives such as "-1,5" parse to (-1, 5).
        string[] p = xy.Split(',');
        return new IntVector2(int.Parse(p[0]), int.Parse(p[1]));
    }

    static string Route(int[,] grid, string start, string finish)
    {
        // The asserted routes leave out the start cell: from 3,3 to 4,4 the result is "4,3 4,4".
        return Cells(new BFSAlgorythm().SearchPath(grid, Cell(start), Cell(finish)));
    }

    /// <summary>Presses the Zuper's button and drags the mouse over the cells given ("x,y ..."), then releases.</summary>
    void Drag(string zuper, string cells)
    {
        // The Zuper's button is pressed before any mouse input, so the drag that follows belongs
        // to that Zuper.
        Do("click " + zuper + " Button.onClick");
        string[] path = cells.Split(' ');
        for (int i = 0; i < path.Length; i++)
        {
            // Only the first cell is a press; every later cell is a drag, so a list of one cell is
            // a press and a release with no drag.
            Do((i == 0 ? "mouse down " : "mouse drag ") + Screen(path[i]));
        }
        Do("mouse up 0 0");
    }

    /// <summary>The zoonies ready for the Zuper, as layer:x,y.</summary>
    static string Marked()
    {
        // The order of layers matches names, and the loops run layer, then x, then y over the 7x7
        // board, so the result reads "map:3,3 mushroom:2,3" and not by position alone.
        GameObject[][,] layers = { Board._model._map, Board._model._mapOfGrowingObjects, Board._model._mapOfSlime };
        string[] names = { "map", "mushroom", "slime" };
        List<string> marked = new List<string>();
        for (int l = 0; l < 3; l++)
            for (int x = 0; x < 7; x++)
                for (int y = 0; y < 7; y++)
                    if (layers[l][x, y] != null && layers[l][x, y].GetComponent<ZoonyAnimation>() is ZoonyAnimation z && z.isReadyForZuper)
                        marked.Add(names[l] + ":" + x + "," + y);
        return string.Join(" ", marked);
    }

    static string Screen(string xy)
    {
        IntVector2 c = Cell(xy);
        // Cell (3,3) sits at pixel (540, 960) and each cell is 137 pixels. For example "3,0" gives
        // 540 549, and "3,9" gives y 1782, past the board.
        return (540 + 137 * (c.x - 3)) + " " + (960 + 137 * (c.y - 3));
    }

    /// <summary>Presses the mouse on one cell ("x,y") and releases it on another, then lets the zoony walk.</summary>
    void Move(string from, string to)
    {
        // Press and release with no drag in between; the two seconds let the walk finish before
        // the next assert.
        Do("mouse down " + Screen(from), "mouse up " + Screen(to), "wait 2");
    }

    [Fact]
    public void ZoonyWalksRoundTheWallsAndEachMoveCounts()
    {
        GameObject red = Board._model._map[3, 0];
        SkeletonAnimation skeleton = red.GetComponent<SkeletonAnimation>();
        // The 1.5 seconds pass before the press so the board is ready for input.
        Do("wait 1.5", "mouse down " + Screen("3,0"), "mouse up " + Screen("3,2"));
        // ZoonyRed round the WallHorizontal of (3, 1): left, up, up, right.
        List<string> seen = new List<string>();
        // A new entry is kept when the animation is not a walk, or when the walk name, with "<"
        // marking FlipX, differs from the last one, so each leg is stored once with the position
        // of its first frame.
        for (int i = 0; i < 120; i++)
        {
            Do("frames 1");
            string now = skeleton.state.GetCurrent(0).Animation.Name + (skeleton.skeleton.FlipX ? "<" : "") + " " + red.transform.position;
            if (!now.StartsWith("walk") || seen.Count == 0 || seen[seen.Count - 1].Split(' ')[0] != now.Split(' ')[0])
                seen.Add(now);
        }
        // The two upward steps share walk_up and merge into one entry, so the route gives three
        // legs, and walk_right with FlipX is the step to the left.
        Assert.Equal(new[] { "walk_right< (2.90, 0.00, 0.00)", "walk_up (2.00, 0.05, 0.00)", "walk_right (2.05, 2.00, 0.00)" }, seen.Take(3));
        Assert.StartsWith("idle", seen[3]);
        // The zoony must end on whole cell coordinates, and the model must move the same object
        // into (3, 2) and clear (3, 0).
        Assert.Equal(new Vector3(3, 2, 0), red.transform.position);
        Assert.Same(red, Board._model._map[3, 2]);
        Assert.Null(Board._model._map[3, 0]);
        Assert.Equal(1, Board.countOfMoves);

        // ZoonyBrown to (6, 6) walls (5, 6) in: (4, 6) is taken and the WallHor&Ver of (5, 5) closes it below.
        Move("6,4", "6,6");
        Assert.Equal(2, Board.countOfMoves);
        // (5, 6) can't be reached, so the zoony shakes its head and no move is counted.
        Do("mouse down " + Screen("3,2"), "mouse up " + Screen("5,6"));
        Assert.Equal("shakeHead", skeleton.state.GetCurrent(0).Animation.Name);
        Do("wait 2");
        Assert.Same(red, Board._model._map[3, 2]);
        // A release on a taken cell, on the same cell or off the board, and a press on an empty cell, do nothing.
        Move("3,2", "3,3");
        Move("3,2", "3,2");
        Move("3,2", "3,9");
        Move("3,1", "3,0");
        Assert.Equal(new Vector3(3, 2, 0), red.transform.position);
        Assert.Equal(2, Board.countOfMoves);
    }

    [Fact]
    public void MoveReachingTheLimitOffersMoreMoves()
    {
        // With the move allowance set to 1, the first move uses it up and the extra-moves panel
        // opens.
        QuestsManager.ins._countOfMove = 1;
        Move("3,0", "3,1");
        Assert.True(UI_Manager_script.ins.panelXtraMoves.activeSelf);
        // While the panel is open, the move is ignored and the count stays 1.
        Move("3,1", "3,0");
        Assert.Equal(1, Board.countOfMoves);
        Do("click BuyButton Button.onClick");
        // After buying, moves count again.
        Move("3,1", "3,0");
        Assert.Equal(2, Board.countOfMoves);
    }

    [Theory]
    [InlineData("3,3", "4,4", "4,3 4,4")]          // tie: right before up
    [InlineData("3,3", "2,2", "2,3 2,2")]          // tie: left before down
    [InlineData("2,1", "1,2", "2,2 1,2")]          // the left neighbour has the value but sits behind WallVertical
    [InlineData("1,1", "2,1", "1,0 2,0 2,1")]      // WallVertical
    [InlineData("4,3", "4,2", "3,3 3,2 4,2")]      // WallStoneHorizontal, from above
    public void SearchPathFollowsWallsAndTieOrder(string start, string finish, string route)
    {
        // Every cell gets the same value 10000, so any turn in the expected routes comes from the
        // walls and any choice between equal paths comes from the order of neighbours.
        int[,] grid = new int[7, 7];
        for (int x = 0; x < 7; x++)
            for (int y = 0; y < 7; y++)
                grid[x, y] = 10000;
        Assert.Equal(route, Route(grid, start, finish));
    }

    [Theory]
    [InlineData("ZZ_Red", "3,3 4,3", "map:3,3 mushroom:2,3", "red")]
    [InlineData("ZZ_Blue", "2,3 2,4", "map:2,5 mushroom:2,3", "blue")]
    [InlineData("ZZ_Green", "3,3 4,4", "map:3,3 slime:4,4", "green")]
    public void ZuperDragMarksTheZooniesInReach(string zuper, string cells, string marked, string color)
    {
        // staff.played records the clips started on the Zuper's zoony audio source.
        AudioSource staff = Commands.Find(zuper).GetComponent<ZuperAudioSourceManager>().zuperZoonyAudio;
        Drag(zuper, cells);
        Assert.Equal(new[] { "zuperZoonyStaffRaise" }, staff.played);
        Assert.Equal(marked, Marked());
        // There is one particle for each selected cell.
        Assert.Equal(Board.allPositionsSelected.Count, Board.allParticles.Count);
        Assert.All(Board.allParticles, p => Assert.Equal("PFX_P_Match_v1_" + color + "(Clone)", p.name));
        // The particle positions, cut to whole numbers, must list the same cells in the same order
        // as allPositionsSelected.
        Assert.Equal(Cells(Board.allPositionsSelected), Cells(Board.allParticles.Select(p => new IntVector2((int)p.transform.position.x, (int)p.transform.position.y))));
        Assert.False(staff.isPlaying);
        // Once the mouse is released the sound has stopped and the action state is back to None.
        Assert.Equal(LevelController.ActionState.None, Board._actionState);
    }

    [Theory]
    [InlineData("ZZ_Red", "6,0", "6,0 7,0 5,0 4,0", "6,0")]                       // right edge: the cell past it is kept
    [InlineData("ZZ_Red", "0,5", "0,5 1,5 2,5 -1,5", "0,5 2,5")]                  // left edge
    [InlineData("ZZ_Blue", "6,6 6,7", "6,6 6,7 6,5 6,4", "6,4")]                  // top edge; a drag off the board walks nothing
    [InlineData("ZZ_Green", "0,0", "0,0 1,1 -1,-1 1,-1 -1,1", "0,0")]             // corner
    [InlineData("ZZ_Red", "3,3 4,3 3,3", "3,3 4,3 5,3 2,3 1,3 6,3", "3,3 2,3")]   // a cell walked again is skipped
    public void ZuperWalksStopAtEdgesAndSkipWalkedCells(string zuper, string cells, string available, string selected)
    {
        Drag(zuper, cells);
        // Available cells can lie off the board, such as 7,0 or -1,5, but only cells on the board
        // appear in the selected list.
        Assert.Equal(available, Cells(Board.allPositionsAvailable));
        Assert.Equal(selected, Cells(Board.allPositionsSelected));
        // Every expected selected string here has at least one cell, so splitting it counts the
        // particles.
        Assert.Equal(selected.Split(' ').Length, Board.allParticles.Count);
    }

    [Fact]
    public void AnalyticsReportTheLevelPlayed()
    {
        Assert.True(FirebaseAnalytics.collectionEnabled);
        // Forces a loss by moves, then retries the level, with three frames for the reload.
        Do("click LevelController LevelController.GoToLooseByMoves", "click RetryFailButton Button.onClick", "frames 3");
        // The first Level_Start comes from the constructor's entry to the board, and each event
        // carries the map and level as its parameter.
        Assert.Equal(new[] { "Level_Start Play_Level", "Level_Failed Failed_Level", "Level_Restart Restart_Level", "Level_Start Play_Level" }
            .Select(e => "LogEvent " + e + "=Map 1 Level 1"), FirebaseAnalytics.logged.Where(l => l.StartsWith("LogEvent")));
        Assert.Contains("SetUserProperty Level_Failed=Map 1 Level 1", FirebaseAnalytics.logged);
    }

    [Fact]
    public void EscapeOpensThePauseMenuOncePerPress()
    {
        GameObject menu = Commands.Find("PauseMenu");
        // The key is held down through SetKey and not pressed once, so the menu must open on the
        // first frame of holding it.
        EngineHost.SetKey(KeyCode.Escape, true);
        Do("frames 2");
        Assert.True(menu.activeSelf);
        Assert.True(Commands.Find("BlackPanel").activeSelf);
        Assert.True(Commands.Find("Main Camera").GetComponent<CoolGaussianBlur>().enabled);
        // Resumed while Escape is still held: the menu stays closed.
        Do("click ResumeButton Button.onClick", "wait 0.5");
        // Keeping the key held doesn't open the menu again; only a new press does.
        Assert.False(menu.activeSelf);
        Assert.False(Commands.Find("BlackPanel").activeSelf);
        Assert.False(Commands.Find("Main Camera").GetComponent<CoolGaussianBlur>().enabled);
        EngineHost.SetKey(KeyCode.Escape, false);
        // After the key is released, one press opens the menu again.
        Do("key Escape");
        Assert.True(menu.activeSelf);
    }

    [Theory]
    [InlineData(true, "RetryButton", true, "Level_Restart Level_Start", "GameBoard", 1)]
    [InlineData(false, "BackToMapButton", true, "Level_Not_Started", "_MainMap", 0)]
    [InlineData(true, "BackToMapButton", true, "Level_Quit", "_MainMap", 0)]
    [InlineData(false, "RetryFailButton", false, "Level_Restart Level_Start", "GameBoard", 0)]
    [InlineData(false, "BackToMapFailedButton", false, "", "_MainMap", 0)]
    public void ConfirmDoesWhatThePromptAsked(bool paused, string button, bool prompt, string events, string scene, int losses)
    {
        // With paused set, the buttons are those of the pause menu; otherwise they belong to the
        // panel the level shows.
        if (paused)
            Do("key Escape");
        if (prompt)
        {
            // Said no: the prompt closes and a later Yes does nothing.
            Do("click " + button + " Button.onClick", "click NoButton Button.onClick", "wait 0.6");
            Assert.False(Commands.Find("ConfirmPopUp").activeSelf);
            // Yes is clicked again after No to check that the closed popup's Yes does nothing, and
            // then the button reopens it.
            Do("click YesButton Button.onClick");
            Do("click " + button + " Button.onClick");
        }
        // Counting first means only the events caused by the confirmation are compared.
        int before = Events().Count;
        Do(prompt ? "click YesButton Button.onClick" : "click " + button + " Button.onClick", "frames 3");
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        Assert.Equal(events, string.Join(" ", Events().Skip(before)));
        // CountLose is read from PlayerPrefs, and only retrying from the pause menu raises it to
        // 1.
        Assert.Equal(losses, PlayerPrefs.GetInt("CountLose"));
    }

    static List<string> Events()
    {
        // Takes the second space-separated word, so "LogEvent Level_Start Play_Level=Map 1 Level
        // 1" gives "Level_Start".
        return FirebaseAnalytics.logged.Where(l => l.StartsWith("LogEvent")).Select(l => l.Split(' ')[1]).ToList();
    }

    [Fact]
    public void LossByMovesFillsTheRetrySummary()
    {
        Do("click LevelController LevelController.GoToLooseByMoves");
        UI_Manager_script ui = UI_Manager_script.ins;
        Assert.True(Board.isLevelFinish);
        Assert.True(Board.retryLevelPanel.activeSelf);
        Assert.Equal("loseMusic", SoundManager.ins.musicSource.clip.name);
        // After a loss by moves, the retry panel shows level 1, a zoony goal of 0 out of 10, its
        // fourth child shown and its third hidden.
        Assert.Equal("1", ui.levelNumberRLText.text);
        Assert.Equal("0/10", ui.zoonyObjRL.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text);
        Assert.True(ui.zoonyObjRL.transform.GetChild(3).gameObject.activeSelf);
        Assert.False(ui.zoonyObjRL.transform.GetChild(2).gameObject.activeSelf);
        Assert.Equal("1:0,20/20,3", Rules(ui.specialRuleRL));
    }

    /// <summary>The shown special rules: rule:its shown children, a text by its text.</summary>
    static string Rules(GameObject rules)
    {
        // Looks at the first three rule children and, in each, the first four children, keeping
        // only the active ones. A child shows its text, or its name when the text is empty, so
        // "1:0,20/20,3" is rule "1" showing child "0", the text "20/20" and child "3".
        return string.Join(" ", Enumerable.Range(0, 3).Select(i => rules.transform.GetChild(i)).Where(r => r.gameObject.activeSelf)
            .Select(r => r.name + ":" + string.Join(",", Enumerable.Range(0, 4).Select(j => r.GetChild(j)).Where(c => c.gameObject.activeSelf)
                .Select(c => c.GetComponent<TextMeshProUGUI>().text != "" ? c.GetComponent<TextMeshProUGUI>().text : c.name))));
    }

    [Theory]
    [InlineData(true, 20, 0, 7, 0, "1:0,13/20,2", 0)]
    [InlineData(true, 20, -1, 0, 0, "0:0,1,2 1:0,20/20,3", 0)]
    [InlineData(true, 0, -1, 0, -1, "0:0,1", 0)]
    [InlineData(true, 0, 3, 0, 1, "2:0,2/3,2", 0)]
    [InlineData(true, 0, 3, 0, 0, "2:0,3/3,3", 0)]
    [InlineData(true, 0, 0, 0, 0, "", -50)]
    [InlineData(false, 20, 0, 7, 0, "1:0,7/20", 0)]
    [InlineData(false, 0, -1, 0, 0, "0:0,1", 0)]
    [InlineData(false, 0, 3, 0, 1, "2:1/3,1", 0)]
    [InlineData(false, 0, 0, 0, 0, "", -62)]
    public void SummariesShowTheSpecialRules(bool retry, int moves, int zupers, int movesUsed, int zupersUsed, string shown, float shift)
    {
        UI_Manager_script ui = UI_Manager_script.ins;
        // The used counts must be set before ShowSR runs, since the rows show it reads them.
        Board.countOfMoves = movesUsed;
        Board.countOfUseSM = zupersUsed;
        if (retry)
            ui.ShowSRForRetryLevel(moves, zupers, "ByNumber");
        else
            ui.ShowSRForPostLevel(moves, zupers, "ByNumber");
        // The retry summary shows what is left and the post-level summary shows what was used:
        // with 20 moves and 7 used, retry shows 13/20 and post shows 7/20. With no rules (0 and
        // 0), nothing is shown and the zoony object drops by -50 or -62.
        Assert.Equal(shown, Rules(retry ? ui.specialRuleRL : ui.specialRulePL));
        Assert.Equal(shift, (retry ? ui.zoonyObjRL : ui.zoonyObjPL).transform.localPosition.y);
    }

    [Fact]
    public void ExtraMovesAdsAndShop()
    {
        // Opens the extra-moves panel directly and buys, which sets the move allowance to 25 and
        // closes the panel.
        Do("click UI_Manager UI_Manager_script.PanelXtraMoves true", "click BuyButton Button.onClick");
        Assert.Equal(25, QuestsManager.ins._countOfMove);
        Assert.False(UI_Manager_script.ins.panelXtraMoves.activeSelf);

        int gems = PlayerPrefs.GetInt("gems");
        // "ad finish" makes the next rewarded video finish, so watching adds 10 gems and closes
        // the panel.
        Do("click UI_Manager UI_Manager_script.PanelGetMoreGems true", "ad finish", "click WatchButton Button.onClick");
        Assert.Equal(gems + 10, PlayerPrefs.GetInt("gems"));
        Assert.False(UI_Manager_script.ins.panelGetMoreGems.activeSelf);
        // This second video is not set to finish, so the gem count stays the same.
        Do("click UI_Manager UI_Manager_script.PanelGetMoreGems true", "click WatchButton Button.onClick");
        Assert.Equal(gems + 10, PlayerPrefs.GetInt("gems"));
        // Skip(1) drops the Level_Start from entering the board, leaving the rewarded watch and
        // then the cancel.
        Assert.Equal("Watch_Video_Reward_GameBoard_Scene Cancel_Video_Reward_GameBoard_Scene", string.Join(" ", Events().Skip(1)));

        Do("click OpenShopButton Button.onClick", "click Tab_gems Button.onClick");
        Assert.True(Board.isMenuPopUp);
        Assert.True(UI_Manager_script.ins.gemsItemPanel.activeSelf);
        // The 1.1 seconds let the shop finish closing before isMenuPopUp goes false.
        Do("click CloseShopButton Button.onClick", "wait 1.1");
        Assert.False(Board.isMenuPopUp);

        // Declining the extra moves ends the level as a loss and shows the retry panel.
        Do("click UI_Manager UI_Manager_script.PanelXtraMoves true", "click DeclineButton Button.onClick");
        Assert.True(Board.isLevelFinish);
        Assert.True(Board.retryLevelPanel.activeSelf);
    }
}
