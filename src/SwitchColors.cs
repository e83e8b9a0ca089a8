/*
 * Every half second, after a first delay of 0.1 seconds, sets the next skin name from colors on
 * the SkeletonAnimation and reinitializes it so the skin shows, wrapping back after Color_Multi.
 */
using UnityEngine;

public class SwitchColors : MonoBehaviour
{
    #region Field

    int index;
    string[] colors = new string[] { "Color_A", "Color_B", "Color_C", "Color_D", "Color_E", "Color_F", "Color_Multi" };

    #endregion

    #region Function

    void Start()
    {
        InvokeRepeating("SwitchColor", 0.1f, 0.5f);
    }

    void SwitchColor()
    {
        GetComponent<Spine.Unity.SkeletonAnimation>().initialSkinName = colors[index];
        GetComponent<Spine.Unity.SkeletonAnimation>().Initialize(true);
        index += 1;
        if (index == colors.Length)
            index = 0;
    }
    #endregion

}
