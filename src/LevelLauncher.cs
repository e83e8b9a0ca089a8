using UnityEngine;

/// <summary>
/// Holds the quest counters the board has reached, shown against the quest targets.
/// </summary>
public class LevelLauncher : MonoBehaviour
{
    public static LevelLauncher ins;

    public bool showQuestFromPauseMenu;

    public int zoonyCountInQuestUI;
    public int manaCountInQuestUI;
    public int crystalCountInQuestUI;

    void Awake()
    {
        ins = this;
    }
}
