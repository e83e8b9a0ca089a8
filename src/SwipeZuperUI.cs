/*
 * Turns a quick horizontal mouse or touch swipe into a step through the six zuper slots, 0 to 5,
 * of the upgrade panel. A press stores the time and screen position. A release counts as a swipe
 * when it took less than maxTime seconds and moved more than minSwipeDi pixels.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SwipeZuperUI : MonoBehaviour
{
    #region Field

    public float maxTime;
    public float minSwipeDi;

    private float startTime;
    private float endTime;

    private Vector3 startPos;
    private Vector3 endPos;

    private float swipeDistance;
    private float swipeTime;

    #endregion

    #region Function

    void Start()
    {

    }
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            startTime = Time.time;
            startPos = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            endTime = Time.time;
            endPos = Input.mousePosition;

            swipeDistance = (endPos - startPos).magnitude;

            swipeTime = endTime - startTime;

            if (swipeTime < maxTime && swipeDistance > minSwipeDi)
            {
                Swipe();
            }
        }
    }
    void Swipe()
    {
        Vector2 swipe = endPos - startPos;

        // Only moves that are mostly horizontal count; for example (120, 40) goes right, while
        // (40, 120) or an exact diagonal does nothing.
        if (Mathf.Abs(swipe.x) > Mathf.Abs(swipe.y))
        {
            if (swipe.x > 0)
            {
                MoveToRight();
            }
            if (swipe.x < 0)
            {
                MoveToLeft();
            }
        }
    }

    /// <summary>
    /// A right swipe steps the index down, wrapping from 0 to 5; MoveToLeft steps up, wrapping from
    /// 5 to 0. Each then passes its direction to the panel.
    /// </summary>
    public void MoveToRight()
    {
        if (UIMapController.ins.indexOfZuperInUpgradePanel > 0)
        {
            UIMapController.ins.indexOfZuperInUpgradePanel -= 1;
        }
        else
        {
            UIMapController.ins.indexOfZuperInUpgradePanel = 5;
        }

        UIMapController.ins.SelectIndexOfZuperInUpgradePanel("L2R", false);
    }
    public void MoveToLeft()
    {
        if (UIMapController.ins.indexOfZuperInUpgradePanel < 5)
        {
            UIMapController.ins.indexOfZuperInUpgradePanel += 1;
        }
        else
        {
            UIMapController.ins.indexOfZuperInUpgradePanel = 0;
        }

        UIMapController.ins.SelectIndexOfZuperInUpgradePanel("R2L", false);
    }

    #endregion
}
