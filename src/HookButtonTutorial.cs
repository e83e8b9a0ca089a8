/*
 * Shows the big or small hook button object on request, doing nothing when it is already active in
 * the hierarchy.
 */
using UnityEngine;

public class HookButtonTutorial : MonoBehaviour
{
    public GameObject bigHoohButton;
    public GameObject smallHookButton;

    public void BigHook()
    {
        if(!bigHoohButton.activeInHierarchy)
            bigHoohButton.SetActive(true);
    }

    public void SmallHook()
    {
        if (!smallHookButton.activeInHierarchy)
            smallHookButton.SetActive(true);
    }
}
