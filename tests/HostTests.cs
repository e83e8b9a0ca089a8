/*
 * Checks that a run opens on _MainMap and that Level_1 loads GameBoard for map 1, level 1, with a
 * board model.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HostTests : GameTest
{
    [Fact]
    public void MapStartsAndLevelButtonLoadsTheBoard()
    {
        Assert.Equal("_MainMap", SceneManager.GetActiveScene().name);
        Assert.NotNull(MapController.ins);
        Do("click Level_1 Button.onClick", "frames 5");
        Assert.Equal("GameBoard", SceneManager.GetActiveScene().name);
        Assert.Equal(1, MapController.mapNumber);
        Assert.Equal(1, MapController.levelNumber);
        Assert.NotNull(LevelController.ins._model);
    }
}
