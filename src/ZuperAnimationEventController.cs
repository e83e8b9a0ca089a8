/*
 * Exposes PlayAnimation, which calls UIMapController.ins.SelectIndexOfZuperInUpgradePanel with the
 * arguments R2L and true.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class ZuperAnimationEventController : MonoBehaviour
{
    public void PlayAnimation()
    {
        Debug.Log("ZuperAnimationEventController PlayAnimation");
        UIMapController.ins.SelectIndexOfZuperInUpgradePanel("R2L", true);
    }
}
