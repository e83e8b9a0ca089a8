/*
 * Drives a Spine skeleton that shows one of six coloured helper skins, chosen by an integer colour
 * code. StartAnimation swaps the skin by reinitialising the skeleton. On the first call it plays a
 * startup clip followed by a looping show clip; once isEnable is set, it plays only the show clip.
 * EndAnimation plays the colour's one-shot end clip on the same track. HandleEvent listens to the
 * skeleton's events and, whenever the white helper's configured event fires, alternates between
 * the white skin and a multicolour skin.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class ZZHelperZoonyAnimation : MonoBehaviour
{
    /// <summary>
    /// Awake overwrites this, so with several instances only the last one awakened is reachable.
    /// </summary>
    public static ZZHelperZoonyAnimation ins;
    SkeletonAnimation skeletonAnimation;
    public HelperAnimation greenZuper;
    public HelperAnimation redZuper;
    public HelperAnimation purpleZuper;
    public HelperAnimation blueZuper;
    public HelperAnimation whiteZuper;
    public HelperAnimation brownZuper;
    /// <summary>
    /// Becomes true after the first StartAnimation call; after that, colour changes skip the
    /// startup clip and go straight to the looping show clip.
    /// </summary>
    [HideInInspector] public bool isEnable;
    /// <summary>
    /// Alternates between 0 and 1 in HandleEvent to choose which skin the next white event switches
    /// to.
    /// </summary>
    int changeColor;

    void Awake()
    {
        ins = this;
    }

    private void Start()
    {
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        // Subscribes HandleEvent to the first animation state, so the skin swap can run before any
        // StartAnimation call.
        StartEventWhiteZuper();
    }

    /// <summary>
    /// Colour codes map 1 to red, 2 blue, 3 green, 4 white, 5 brown and 6 purple; any other code
    /// leaves the skeleton alone but still sets isEnable.
    /// </summary>
    public void StartAnimation(int color)
    {
        // Also looked up here, so a call that comes before Start still finds the component.
        if (skeletonAnimation == null)
            skeletonAnimation = GetComponent<SkeletonAnimation>();
        switch (color)
        {
            case 1:
                skeletonAnimation.initialSkinName = redZuper.skinName;
                // Initialize(true) rebuilds the skeleton so the new initialSkinName applies, and
                // the calls below act on the new state.
                skeletonAnimation.Initialize(true);
                if (!isEnable)
                {
                    skeletonAnimation.state.SetAnimation(0, redZuper.startupAnimation, false);
                    // The show clip is queued to follow the one-shot startup clip on track 0 and
                    // then loop.
                    skeletonAnimation.state.AddAnimation(0, redZuper.zzShowAnimation, true, 0);
                }
                else
                {
                    skeletonAnimation.state.SetAnimation(0, redZuper.zzShowAnimation, true);
                }
                break;
            case 2:
                skeletonAnimation.initialSkinName = blueZuper.skinName;
                skeletonAnimation.Initialize(true);
                if (!isEnable)
                {
                    skeletonAnimation.state.SetAnimation(0, blueZuper.startupAnimation, false);
                    skeletonAnimation.state.AddAnimation(0, blueZuper.zzShowAnimation, true, 0);
                }
                else
                {
                    skeletonAnimation.state.SetAnimation(0, blueZuper.zzShowAnimation, true);
                }
                break;
            case 3:
                skeletonAnimation.initialSkinName = greenZuper.skinName;
                skeletonAnimation.Initialize(true);
                if (!isEnable)
                {
                    skeletonAnimation.state.SetAnimation(0, greenZuper.startupAnimation, false);
                    skeletonAnimation.state.AddAnimation(0, greenZuper.zzShowAnimation, true, 0);
                }
                else
                {
                    skeletonAnimation.state.SetAnimation(0, greenZuper.zzShowAnimation, true);
                }
                break;
            case 4:
                skeletonAnimation.initialSkinName = whiteZuper.skinName;
                skeletonAnimation.Initialize(true);
                if (!isEnable)
                {
                    skeletonAnimation.state.SetAnimation(0, whiteZuper.startupAnimation, false);
                    skeletonAnimation.state.AddAnimation(0, whiteZuper.zzShowAnimation, true, 0);
                }
                else
                {
                    skeletonAnimation.state.SetAnimation(0, whiteZuper.zzShowAnimation, true);
                }
                break;
            case 5:
                skeletonAnimation.initialSkinName = brownZuper.skinName;
                skeletonAnimation.Initialize(true);
                if (!isEnable)
                {
                    skeletonAnimation.state.SetAnimation(0, brownZuper.startupAnimation, false);
                    skeletonAnimation.state.AddAnimation(0, brownZuper.zzShowAnimation, true, 0);
                }
                else
                {
                    skeletonAnimation.state.SetAnimation(0, brownZuper.zzShowAnimation, true);
                }
                break;
            case 6:
                skeletonAnimation.initialSkinName = purpleZuper.skinName;
                skeletonAnimation.Initialize(true);
                if (!isEnable)
                {
                    skeletonAnimation.state.SetAnimation(0, purpleZuper.startupAnimation, false);
                    skeletonAnimation.state.AddAnimation(0, purpleZuper.zzShowAnimation, true, 0);
                }
                else
                {
                    skeletonAnimation.state.SetAnimation(0, purpleZuper.zzShowAnimation, true);
                }
                break;
        }
        // Initialize(true) replaced the animation state for colours 1 to 6, so the white Zuper's
        // handler is added again to the new state, as HandleEvent does.
        if (color >= 1 && color <= 6)
            StartEventWhiteZuper();
        isEnable = true;
    }

    private void StartEventWhiteZuper()
    {
        Debug.Log("StartEventWhiteZuper");
        skeletonAnimation.state.Event += HandleEvent;
    }
    public void StopEventWhiteZuper()
    {
        Debug.Log("StopEventWhiteZuper");
        // Unsubscribes from the current state only; a later StartAnimation with a colour from 1 to
        // 6 subscribes the handler again on a new state.
        skeletonAnimation.state.Event -= HandleEvent;
    }
    private void HandleEvent(TrackEntry entry, Spine.Event e)
    {
        Debug.Log("HandleEvent");
        Debug.Log(e.Data.Name);
        // The name is compared with the white helper's event whatever skin is showing; any other
        // event is only logged. With changeColor 0 the skin turns to Color_Multi and the flag to
        // 1, and the next such event restores whiteZuper.skinName and sets the flag back to 0.
        if (e.Data.Name == whiteZuper.eventAnimation)
        {
            Debug.Log("Play a multicolor animation!");
            if (changeColor == 0)
            {
                skeletonAnimation.initialSkinName = "Color_Multi";
                // Reinitialising replaces the state that raised this event, so the show clip is
                // set again and HandleEvent is subscribed to the new state.
                skeletonAnimation.Initialize(true);
                skeletonAnimation.state.SetAnimation(0, whiteZuper.zzShowAnimation, true);
                changeColor = 1;
                StartEventWhiteZuper();
            }
            else
            {
                skeletonAnimation.initialSkinName = whiteZuper.skinName;
                skeletonAnimation.Initialize(true);
                skeletonAnimation.state.SetAnimation(0, whiteZuper.zzShowAnimation, true);
                changeColor = 0;
                StartEventWhiteZuper();
            }
        }
    }

    /// <summary>
    /// Plays the colour's end clip once on track 0, replacing the current clip and keeping the
    /// skin; codes outside 1 to 6 do nothing.
    /// </summary>
    public void EndAnimation(int color)
    {
        if (skeletonAnimation == null)
            skeletonAnimation = GetComponent<SkeletonAnimation>();
        switch (color)
        {
            case 1:
                skeletonAnimation.state.SetAnimation(0, redZuper.endAnimation, false);
                break;
            case 2:
                skeletonAnimation.state.SetAnimation(0, blueZuper.endAnimation, false);
                break;
            case 3:
                skeletonAnimation.state.SetAnimation(0, greenZuper.endAnimation, false);
                break;
            case 4:
                skeletonAnimation.state.SetAnimation(0, whiteZuper.endAnimation, false);
                break;
            case 5:
                skeletonAnimation.state.SetAnimation(0, brownZuper.endAnimation, false);
                break;
            case 6:
                skeletonAnimation.state.SetAnimation(0, purpleZuper.endAnimation, false);
                break;
        }
    }
}


/// <summary>
/// One colour's Spine names, picked from the skeleton data in the inspector through the Spine
/// attributes and read by StartAnimation, EndAnimation and HandleEvent.
/// </summary>
[System.Serializable]
public class HelperAnimation
{
    [SpineSkin] public string skinName;
    [SpineAnimation] public string startupAnimation;
    [SpineAnimation] public string zzShowAnimation;
    [SpineAnimation] public string endAnimation;
    [SpineEvent] public string eventAnimation;
}
