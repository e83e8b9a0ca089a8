/*
 * Plays random overlay clips on Spine track 1, above the idle track, in an endless coroutine that
 * ZoonyAnimation starts through StartTrack. Each round waits a random time between minTime and
 * maxTime seconds, picks a random entry and plays it. It then waits until the clip ends or, for a
 * looping entry, until a random hold runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class ZoonyTrackAnimation : MonoBehaviour
{
    public static ZoonyTrackAnimation ins;
    public const int BlinkTrack = 1;
    public float minTime;
    public float maxTime;
    public List<TrackAnimation> trackAnimation;

    void Awake()
    {
        ins = this;
    }

    public void StartTrack()
    {

        // With an empty list nothing is started.
        if (trackAnimation.Count > 0)
        {
            StartCoroutine(StartTrackAnimation());
        }
    }

    IEnumerator StartTrackAnimation()
    {
        SkeletonAnimation skeletonAnimation = GetComponent<SkeletonAnimation>();
        if (skeletonAnimation == null) yield break;

        // The loop never exits on its own; it stops only when the coroutine is stopped or the game
        // object is deactivated or destroyed.
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(minTime, maxTime));
            int indexRandom = UnityEngine.Random.Range(0, trackAnimation.Count);
            skeletonAnimation.state.SetAnimation(BlinkTrack, trackAnimation[indexRandom].blinkAnimation, trackAnimation[indexRandom].loop);
            // A looping entry is held for its random delay, then stops looping. Otherwise the wait
            // is the animation's own AnimationEnd.
            if (trackAnimation[indexRandom].loop)
            {
                yield return new WaitForSeconds(UnityEngine.Random.Range(trackAnimation[indexRandom].minimumDelay, trackAnimation[indexRandom].maximumDelay));
                skeletonAnimation.state.GetCurrent(BlinkTrack).Loop = false;
            }
            else
            {
                yield return new WaitForSeconds(skeletonAnimation.state.GetCurrent(BlinkTrack).AnimationEnd);
            }
        }
    }   
}

/// <summary>
/// The delays are the hold range in seconds for a looping entry; entries that don't loop ignore
/// them.
/// </summary>
[System.Serializable]
public class TrackAnimation
{
    [SpineAnimation] public string blinkAnimation;
    public bool loop;
    public float minimumDelay = 0.15f;
    public float maximumDelay = 3;
}
