using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    public static TutorialManager ins;

    /// <summary>
    /// While set, the pause menu and the shop do not open.
    /// </summary>
    public bool isTutorialPlaying;

    void Awake()
    {
        ins = this;
    }
}
