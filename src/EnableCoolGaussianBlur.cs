using UnityEngine;

/// <summary>
/// Sits on the pause menu. EnableScript turns the camera blur on; UI_Manager_script's
/// DisableBoolAnimator turns it off again.
/// </summary>
public class EnableCoolGaussianBlur : MonoBehaviour
{
    public void EnableScript()
    {
        UI_Manager_script.ins.cameraObj.GetComponent<CoolGaussianBlur>().enabled = true;
    }
}
