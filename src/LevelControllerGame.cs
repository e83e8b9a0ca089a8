using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Board set-up, the zoony move, the Zuper drag and the end of a lost level. The reach walks are in
/// LevelController.cs.
/// </summary>
public partial class LevelController
{
    public static LevelController ins;

    public enum ActionState
    {
        None,
        RemoveRow,
        RemoveColumn,
        RemoveDiagonal
    }

    public ActionState _actionState = ActionState.None;

    public bool isMenuPopUp;
    public bool isLevelFinish;
    public int countOfMoves;
    public int countOfUseSM;

    [Header("Zuper power")]
    public int redPower = 3;
    public int bluePower = 3;
    public int greenPower = 2;

    /// <summary>
    /// Cloned for every creature of the level. An inactive prefab gives active clones.
    /// </summary>
    public GameObject zoonyPrefab;
    public GameObject retryLevelPanel;

    public LevelModel _model;
    /// <summary>
    /// Wall name per cell, null where the cell has no wall. BFSAlgorythm reads it.
    /// </summary>
    public string[,] _pathWall;

    public List<MathTools.IntVector2> allPositionsAvailable = new List<MathTools.IntVector2>();
    public List<MathTools.IntVector2> allPositionsSelected = new List<MathTools.IntVector2>();
    public List<GameObject> allParticles = new List<GameObject>();

    public GameObject CurrentZuperZoonyPro;

    bool isZoonyMoving;
    GameObject zoonyToMove;
    MathTools.IntVector2 moveStart;

    void Awake()
    {
        ins = this;
    }

    /// <summary>
    /// File name, without extension, of the level being played and of its quest.
    /// </summary>
    public static string LevelFileName()
    {
        return "Map_" + MapController.mapNumber + "_Level_" + MapController.levelNumber;
    }

    void Start()
    {
        Debug.Log("LevelController : Start " + LevelFileName());
        Level level = ScriptableObject.CreateInstance<Level>();
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Application.persistentDataPath + "/Config/Levels/" + LevelFileName() + ".json"), level);
        _model = new LevelModel(level);
        _pathWall = new string[level.levelWidth, level.levelHeight];

        // Walls and tiles first, so the creatures that follow can see a growing mushroom or slime
        // under them whatever the order of the list.
        foreach (EachNode node in level.newNode.eachNode)
        {
            if (node.objectName.StartsWith("Wall"))
            {
                _pathWall[node.nodeX, node.nodeY] = node.objectName;
            }
            else if (!node.objectName.Contains("Zoony"))
            {
                GameObject tile = new GameObject(node.objectName);
                tile.transform.position = new Vector3(node.nodeX, node.nodeY, 0);
                _model._map[node.nodeX, node.nodeY] = tile;
            }
        }

        foreach (EachNode node in level.newNode.eachNode)
        {
            if (!node.objectName.Contains("Zoony"))
                continue;

            GameObject zoony = Instantiate(zoonyPrefab, new Vector3(node.nodeX, node.nodeY, 0), Quaternion.identity);
            zoony.name = node.objectName;
            zoony.SetActive(true);

            GameObject tile = _model._map[node.nodeX, node.nodeY];
            if (tile != null && tile.name.Contains("MushroomGrowing"))
                _model._mapOfGrowingObjects[node.nodeX, node.nodeY] = zoony;
            else if (tile != null && tile.name.Contains("SlimeGrowing"))
                _model._mapOfSlime[node.nodeX, node.nodeY] = zoony;
            else
                _model._map[node.nodeX, node.nodeY] = zoony;
        }

        FBAManager.ins.LevelStart(MapController.mapNumber, MapController.levelNumber);
        SoundManager.ins.PlayGameBoardMusic();
    }

    /// <summary>
    /// With no Zuper picked, the mouse moves zoonies. While the mouse is held in a Remove state,
    /// the cell under it is walked. Releasing the mouse ends the Zuper's turn.
    /// </summary>
    void Update()
    {
        if (_actionState == ActionState.None)
        {
            MoveZoonyWithMouse();
            return;
        }

        if (Input.GetMouseButton(0))
        {
            MathTools.IntVector2 cell = CellUnderMouse();
            if (cell.CheckBounds(_model.level.levelWidth, _model.level.levelHeight))
                SelectAvailableZoony(cell);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            Debug.Log("LevelController : Zuper released");
            SoundManager.ins.TurnOffZuperZoonyStaffRaiseSound();
            _actionState = ActionState.None;
        }
    }

    /// <summary>
    /// World (x, y) is cell (x, y).
    /// </summary>
    MathTools.IntVector2 CellUnderMouse()
    {
        Vector3 mouseWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        return new MathTools.IntVector2(Mathf.RoundToInt(mouseWorld.x), Mathf.RoundToInt(mouseWorld.y));
    }

    /// <summary>
    /// A press on a zoony's cell and a release on an empty cell of the board try a move. Nothing
    /// moves over a pop-up, after the end of the level or while a zoony walks.
    /// </summary>
    void MoveZoonyWithMouse()
    {
        if (isMenuPopUp || isLevelFinish || isZoonyMoving)
            return;

        MathTools.IntVector2 cell = CellUnderMouse();
        bool onBoard = cell.CheckBounds(_model.level.levelWidth, _model.level.levelHeight);
        if (Input.GetMouseButtonDown(0))
        {
            moveStart = cell;
            zoonyToMove = null;
            if (onBoard && _model._map[cell.x, cell.y] != null && _model._map[cell.x, cell.y].name.Contains("Zoony"))
                zoonyToMove = _model._map[cell.x, cell.y];
        }
        else if (Input.GetMouseButtonUp(0) && zoonyToMove != null)
        {
            GameObject zoony = zoonyToMove;
            zoonyToMove = null;
            if (onBoard && _model._map[cell.x, cell.y] == null)
                TryMoveZoony(zoony, moveStart, cell);
        }
    }

    /// <summary>
    /// The route goes round taken cells and the level's walls. With none, the zoony shakes its
    /// head and no move is counted.
    /// </summary>
    void TryMoveZoony(GameObject zoony, MathTools.IntVector2 start, MathTools.IntVector2 finish)
    {
        Debug.Log("LevelController : move " + zoony.name + " from " + start.x + "," + start.y + " to " + finish.x + "," + finish.y);
        int[,] grid = new int[_model.level.levelWidth, _model.level.levelHeight];
        for (int x = 0; x < _model.level.levelWidth; x++)
        {
            for (int y = 0; y < _model.level.levelHeight; y++)
                grid[x, y] = _model._map[x, y] != null ? -5 : grid.Length;
        }

        ZoonyAnimation animation = zoony.GetComponent<ZoonyAnimation>();
        animation.Stop();
        MathTools.IntVector2[] path = new BFSAlgorythm().SearchPath(grid, start, finish);
        if (path.Length == 0)
        {
            animation.NoPathAnimation();
            return;
        }
        StartCoroutine(WalkZoony(zoony, start, path));
    }

    /// <summary>
    /// Walks the route cell by cell at the zoony's moveSpeed, then counts the move. The move that
    /// reaches the quest's limit offers more moves.
    /// </summary>
    IEnumerator WalkZoony(GameObject zoony, MathTools.IntVector2 start, MathTools.IntVector2[] path)
    {
        isZoonyMoving = true;
        ZoonyMovementAnimation movement = zoony.GetComponent<ZoonyMovementAnimation>();
        foreach (MathTools.IntVector2 step in path)
        {
            Vector3 from = zoony.transform.position;
            Vector3 to = new Vector3(step.x, step.y, from.z);
            // ZoonyMovementAnimation's RIGHT 0, LEFT 1, UP 2, DOWN 3.
            int direction = to.x > from.x ? 0 : to.x < from.x ? 1 : to.y > from.y ? 2 : 3;
            while (zoony.transform.position != to)
            {
                movement.SetAnimation(direction);
                zoony.transform.position = Vector3.MoveTowards(zoony.transform.position, to, movement.moveSpeed * Time.deltaTime);
                yield return null;
            }
        }
        movement.SetAnimation(-1);
        zoony.GetComponent<ZoonyAnimation>().ReStart();

        MathTools.IntVector2 finish = path[path.Length - 1];
        _model._map[finish.x, finish.y] = zoony;
        _model._map[start.x, start.y] = null;
        countOfMoves++;
        isZoonyMoving = false;
        if (QuestsManager.ins._countOfMove > 0 && countOfMoves == QuestsManager.ins._countOfMove)
            UI_Manager_script.ins.PanelXtraMoves(true);
    }

    /// <summary>
    /// Zuper button: ZZ_Red clears a row, ZZ_Blue a column, ZZ_Green the diagonals. Any other
    /// Zuper is ignored. A new pick starts with empty reach and selection lists.
    /// </summary>
    public void ClickOnZuper(GameObject zuper)
    {
        Debug.Log("ClickOnZuper : " + zuper.name);
        if (zuper.name.Contains("ZZ_Red"))
            _actionState = ActionState.RemoveRow;
        else if (zuper.name.Contains("ZZ_Blue"))
            _actionState = ActionState.RemoveColumn;
        else if (zuper.name.Contains("ZZ_Green"))
            _actionState = ActionState.RemoveDiagonal;
        else
            return;

        allPositionsAvailable.Clear();
        allPositionsSelected.Clear();
        allParticles.Clear();
        CurrentZuperZoonyPro = zuper;
        SoundManager.ins.TurnOnZuperZoonyStaffRaiseSound();
    }

    /// <summary>
    /// Marks the creature of the given layer ("map", "mushroom" or "slime") at (x, y) as ready
    /// for the Zuper. ShowParticle records the cell and spawns its effect.
    /// </summary>
    void SetZoonyAnimationZuperSelected(int x, int y, string layer)
    {
        GameObject zoony = _model._map[x, y];
        if (layer == "mushroom")
            zoony = _model._mapOfGrowingObjects[x, y];
        else if (layer == "slime")
            zoony = _model._mapOfSlime[x, y];

        zoony.GetComponent<ZoonyAnimation>().isReadyForZuper = true;
    }

    public int NumberOfAvailablePositionOnMap()
    {
        int count = 0;
        foreach (GameObject cell in _model._map)
        {
            if (cell == null)
                count++;
        }
        return count;
    }

    public void GoToLooseByMoves()
    {
        Debug.Log("GoToLooseByMoves");
        isLevelFinish = true;
        FBAManager.ins.LevelFailed(MapController.mapNumber, MapController.levelNumber);
        StartCoroutine(SoundManager.ins.PlayLoseMusic());
        retryLevelPanel.SetActive(true);
        UI_Manager_script.ins.ShowQuestsInRetryLevel();
    }

    /// <summary>
    /// Raises the quest's move limit by count.
    /// </summary>
    public void AfterBuyExtraMoves(int count)
    {
        Debug.Log("AfterBuyExtraMoves : " + count);
        QuestsManager.ins._countOfMove += count;
    }
}
