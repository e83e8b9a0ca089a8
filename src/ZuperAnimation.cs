/*
 * Plays sounds for a Spine-animated helper by listening to its animation state. When ZuperRelease
 * completes on an object whose name contains ZZ_White, it plays the white-helper clip, and the
 * slideIn and slideOut events play the matching slide clips. Every sound is skipped while
 * SoundManager.ins.GetSound is true.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
public class ZuperAnimation : MonoBehaviour
{
    SkeletonAnimation skeletonAnimation;
    public AudioSource audioSource;
    [SpineEvent]public string slideIn;
    [SpineEvent]public string slideOut;
    void Start()
    {
        Debug.Log("ZuperAnimation Start");
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        Debug.Log("ZuperAnimation Start 1");
        // Both handlers attach to the animation state that exists at Start.
        skeletonAnimation.state.Complete += HandleComplete;
        Debug.Log("ZuperAnimation Start 2");
        skeletonAnimation.state.Event += HandleEvent;
        Debug.Log("ZuperAnimation Start 3");
    }
    private void HandleComplete(TrackEntry entry)
    {
        Debug.Log("HandleComplete");
        if (entry.Animation.Name == "ZuperRelease" && gameObject.name.Contains("ZZ_White"))
        {
            if (!SoundManager.ins.GetSound)
            {
                // PlayOneShot lets this clip overlap any clip already playing on the same source.
                audioSource.PlayOneShot(SoundManager.ins.whiteZuper);
            }
        }
    }
    private void HandleEvent(TrackEntry entry, Spine.Event e)
    {
        Debug.Log("HandleEvent");
        // slideIn is checked first, so if both fields hold the same event name only the slide-in
        // clip plays.
        if (e.Data.Name == slideIn)
        {
            Debug.Log("1");
            if (!SoundManager.ins.GetSound)
            {
                Debug.Log("zuperSlideIn");
                audioSource.PlayOneShot(SoundManager.ins.zuperSlideIn);
            }
        }
        else if (e.Data.Name == slideOut)
        {
            Debug.Log("2");
            if (!SoundManager.ins.GetSound)
            {
                Debug.Log("zuperSlideIn");
                audioSource.PlayOneShot(SoundManager.ins.zuperSlideOut);
            }
        }
    }
}
