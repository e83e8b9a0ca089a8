using System;
using UnityEngine;

/// <summary>
/// The loaded board: the level settings and three layers of objects indexed by cell (x, y).
/// _map holds what stands on each cell; a creature inside a growing mushroom or slime is kept in
/// _mapOfGrowingObjects or _mapOfSlime under the same cell.
/// </summary>
public class LevelModel
{
    public Level level;
    public GameObject[,] _map;
    public GameObject[,] _mapOfGrowingObjects;
    public GameObject[,] _mapOfSlime;
    public int points;

    public LevelModel(Level level)
    {
        this.level = level;
        _map = new GameObject[level.levelWidth, level.levelHeight];
        _mapOfGrowingObjects = new GameObject[level.levelWidth, level.levelHeight];
        _mapOfSlime = new GameObject[level.levelWidth, level.levelHeight];
    }
}

/// <summary>
/// Cell type of Level.grid.
/// </summary>
[Serializable]
public class Node
{
}
