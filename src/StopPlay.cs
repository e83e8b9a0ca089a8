/*
 * Sets LevelController's menu pop-up flag while this object is enabled, and clears it on disable
 * unless LevelLauncher's showQuestFromPauseMenu is set.
 */
using UnityEngine;

public class StopPlay : MonoBehaviour
{
    #region Function
    private void OnEnable()
    {
        LevelController.ins.isMenuPopUp = true;
    }
    private void OnDisable()
    {
        if (LevelLauncher.ins.showQuestFromPauseMenu)
        {
            return;
        }
        LevelController.ins.isMenuPopUp = false;
    }
    #endregion

}
