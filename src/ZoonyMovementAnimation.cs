/*
 * Drives a Spine character's walk animation by direction and plays footstep sounds on Spine
 * events. SetAnimation maps a direction code to a walk clip, reusing the right-walk clip mirrored
 * for left. Start hooks HandleEvent to the skeleton's animation state so foot events play one-shot
 * clips from SoundManager.ins.
 */
using UnityEngine;
using Spine.Unity;

public class ZoonyMovementAnimation : MonoBehaviour
{
    /// <summary>
    /// Direction codes for SetAnimation; any other value selects InitAnimation.
    /// </summary>
    const int RIGHT = 0;
    const int LEFT = 1;
    const int UP = 2;
    const int DOWN = 3;

    /// <summary>
    /// Each instance sets this in Awake, so it points to whichever woke last.
    /// </summary>
    public static ZoonyMovementAnimation ins;
    public float moveSpeed = 3;
    public AudioSource audioSource;
    [SpineAnimation] public string InitAnimation;
    [SpineAnimation] public string animWalkDown;
    [SpineAnimation] public string animWalkUp;
    [SpineAnimation] public string animWalkRight;
    [SpineEvent] public string foot1;
    [SpineEvent] public string foot2;
    SkeletonAnimation skeletonAnimation;

    private void Awake()
    {
        ins = this;
    }

    void Start()
    {
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        skeletonAnimation.state.Event += HandleEvent;
    }

    public void SetAnimation(int direction)
    {
        // SetAnimation can run before Start has cached the component, so it fetches it here when
        // needed.
        if(skeletonAnimation == null)
        {
            skeletonAnimation = GetComponent<SkeletonAnimation>();
        }

        switch (direction)
        {
            case RIGHT:
                {
                    // Each case returns early when the clip and facing already match, so repeated
                    // calls leave the running animation alone.
                    if (skeletonAnimation.AnimationName == animWalkRight && skeletonAnimation.skeleton.FlipX == false)
                        return;
                    skeletonAnimation.AnimationName = animWalkRight;
                    skeletonAnimation.skeleton.FlipX = false;
                    break;
                }
            case LEFT:
                {
                    // Left has no clip of its own; it is the right walk with FlipX set.
                    if (skeletonAnimation.AnimationName == animWalkRight && skeletonAnimation.skeleton.FlipX == true)
                        return;
                    skeletonAnimation.AnimationName = animWalkRight;
                    skeletonAnimation.skeleton.FlipX = true;
                    break;
                }
            case UP:
                {
                    if (skeletonAnimation.AnimationName == animWalkUp)
                        return;
                    skeletonAnimation.AnimationName = animWalkUp;
                    skeletonAnimation.skeleton.FlipX = false;
                    break;
                }
            case DOWN:
                {
                    if (skeletonAnimation.AnimationName == animWalkDown)
                        return;
                    skeletonAnimation.AnimationName = animWalkDown;
                    skeletonAnimation.skeleton.FlipX = false;
                    break;
                }
            default:
                {
                    // Unlike the walking cases, the default keeps the current FlipX, so idling
                    // after walking left stays mirrored.
                    if (skeletonAnimation.AnimationName == InitAnimation)
                        return;
                    skeletonAnimation.AnimationName = InitAnimation;
                    break;
                }
        }
    }

    void HandleEvent(Spine.TrackEntry entry, Spine.Event e)
    {
        // Both checks run on every event; a clip plays only while SoundManager.ins.GetSound is
        // false.
        if(e.Data.Name == foot1)
        {
            if(!SoundManager.ins.GetSound)
                audioSource.PlayOneShot(SoundManager.ins.rightFootMove);
        }
        if(e.Data.Name == foot2)
        {
            if(!SoundManager.ins.GetSound)
                audioSource.PlayOneShot(SoundManager.ins.leftFootMove);
        }
    }

    public void ChangeAudioMixerGroupToMovement()
    {
    }

    public void ChangeAudioMixerGroupToZoony()
    {
        // Invoke finds the method by its name string after 1 second, so renaming
        // ChangeAudioMixerGroupToZoonyInvoke breaks this call without a compile error.
        Invoke("ChangeAudioMixerGroupToZoonyInvoke", 1);
    }

    void ChangeAudioMixerGroupToZoonyInvoke()
    {
    }
}
