using System.IO;
using UnityEngine;

/// <summary>
/// The quest of the level being played, read from the quest file that has the level file's name.
/// Quest names: ByNumber, ByMana, ByClearBoard, ByColor, ByOrder, ByCrystal. _specificColor and
/// _colors are strings of the colour letters 'A' to 'F'. _countOfMove is the move limit (0: none);
/// _countOfSpecialZuper is the Zuper rule (negative: no Zuper, positive: a use limit).
/// </summary>
public class QuestsManager : MonoBehaviour
{
    public static QuestsManager ins;

    public string _questName;
    public int _countOfZoonies;
    public int _countOfMana;
    public int _countOfCrystal;
    public int _countOfMove;
    public int _countOfSpecialZuper;
    public string _specificColor;
    public string _colors;

    /// <summary>
    /// Only the quests that count something can be completed: their LevelLauncher counter has
    /// reached the target.
    /// </summary>
    public bool IsCompleted
    {
        get
        {
            switch (_questName)
            {
                case "ByNumber":
                    return LevelLauncher.ins.zoonyCountInQuestUI >= _countOfZoonies;
                case "ByMana":
                    return LevelLauncher.ins.manaCountInQuestUI >= _countOfMana;
                case "ByCrystal":
                    return LevelLauncher.ins.crystalCountInQuestUI >= _countOfCrystal;
                default:
                    return false;
            }
        }
    }

    void Awake()
    {
        ins = this;
    }

    void Start()
    {
        Debug.Log("QuestsManager : Start");
        // The quest file's fields carry the names of this class's fields.
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Application.persistentDataPath + "/Config/Quests/" + LevelController.LevelFileName() + ".json"), this);
    }
}
