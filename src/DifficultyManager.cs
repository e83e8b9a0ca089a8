using UnityEngine;

/// <summary>
/// Counts lost levels. The count is kept in PlayerPrefs "CountLose", so it survives the scene
/// reload of a retry.
/// </summary>
public class DifficultyManager : MonoBehaviour
{
    public static DifficultyManager ins;

    public int countLose;

    void Awake()
    {
        ins = this;
        countLose = PlayerPrefs.GetInt("CountLose");
    }

    public void IncreaseCountLose()
    {
        Debug.Log("IncreaseCountLose");
        countLose++;
        PlayerPrefs.SetInt("CountLose", countLose);
    }
}
