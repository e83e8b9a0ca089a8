/*
 * Level asset data: identifiers and board size, spawn counts and flags for zoonies and obstacle
 * kinds, per-colour spawn values, and the board layout. The layout appears both as a Node[,] grid
 * and as a NewNode whose EachNode list names the object at each x,y cell.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class Level : ScriptableObject
{
	public int mapID;
    public int levelID;
	public string levelName;
    public int levelWidth;
    public int levelHeight;

	public int zoonyCount;
	public bool spawnZoonyWhenMatch;
	public int zoonyCountSpawnAfterMatch;
	public int zoonyCountSpawn;
	public bool nonAdjacentSpawn;
	public int zoonySleepingCount;

	public int zoonyMulticolorCount;
	public bool[] zoonyColors;

	public bool checkForImmovable;
	public bool checkForRemovable;
	public bool checkForGrowingObj;
	public bool checkForSlime;
	
	public int numberForImmovableForSpawn;
	public int numberForRemovableForSpawn;
	public int numberForGrowingObjForSpawn;
	public int numberForSlimeForSpawn;
	public int countOfImmovable;
	public int countOfRemovable;
	public int countOfGrowingObj;
	public int countOfSlime;
	
	public bool checkForMulticolor;
	public bool checkForSleeping;	
	public int numberForMulticolor;
	public int numberForSleeping;
	
	public int speedOfZoony;
	public int timesToDestroyCrystal;

	public int spawnGreen;
	public int spawnRed;
	public int spawnPurple;
	public int spawnBlue;
	public int spawnWhite;
	public int spawnBrown;

	public bool threeZooniesDiff;

	public bool isMulticolorEnableForSpawn;
	public int spawnMultiAfterCountOfMovement;
	public int countOfMulticolorToSpawn;

	public bool isSleepingEnableForSpawn;
	public int spawnSleepingAfterCountOfMovement;
	public int countOfSleepingToSpawn;

    /// <summary>
    /// Unity's serializer skips multidimensional arrays, so this grid is not stored with the asset;
    /// newNode is the layout form Unity can serialize.
    /// </summary>
    public Node[,] grid;
    public NewNode newNode;
}

[Serializable] 
public class NewNode
{
    public int width;
    public int height;
    /// <summary>
    /// Flat list of cells; each entry carries its own coordinates and object name rather than
    /// relying on list position.
    /// </summary>
    public List<EachNode> eachNode;
}

[Serializable] 
public class EachNode
{
    public int nodeX;
    public int nodeY;
    public string objectName;
}
