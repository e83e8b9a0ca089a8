/*
 * Plays random idle animations on a Spine skeleton, driven by the animation state's Complete
 * event. One second after start it picks a random base category. Each time an animation completes,
 * HandleComplete sets a new random animation from a random category. Update counts a random timer
 * down; at zero, the following completions play every animation of a randomly chosen special group
 * in order, then base idles resume. A looped animation is held for a random delay, and completions
 * are ignored until that delay ends.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class SpineObjectAnimation : MonoBehaviour
{
    SkeletonAnimation skeletonAnimation;

    int indexOfCategory;

    int indexOfSpecialIdle;
    int countOfSpecialChildren;
    int indexOfSpecialChildren;

    [Header("Time to get spec anim")]
    public float minTime;
    public float maxTime;

    [Header("Idel Base")]
    public List<ObjectIdleBase> idleBase;

    [Header("Special Idle")]
    public List<ObjectIdleBase> specialIdle;

    /// <summary>
    /// Seconds left until a special group starts; counted only while startTimer is set.
    /// </summary>
    public float timer;

    bool startTimer;
    bool startSpecialAnimation;
    bool stop;

    /// <summary>
    /// True when no special group is under way, so Update may pick a new one.
    /// </summary>
    bool endOfSpecialAnimation = true;

    /// <summary>
    /// False while a looped animation must keep running; Spine raises Complete at the end of each
    /// loop pass, and those events are ignored until this turns true.
    /// </summary>
    bool loopDone = true;

    IEnumerator Start()
    {
        skeletonAnimation = GetComponent<SkeletonAnimation>();

        if (skeletonAnimation == null)
            yield break;

        yield return new WaitForSeconds(1.0f);

        if (idleBase.Count > 0)
        {
            indexOfCategory = Random.Range(0, idleBase.Count);

            // With several animations, the handler waits for whatever the skeleton plays now; with
            // one, StartOneAnimation sets it first and then subscribes.
            if (idleBase[indexOfCategory].objectIdleAnim.Count > 1)
            {
                skeletonAnimation.state.Complete += HandleComplete;
            }
            else
            {
                StartOneAnimation();
            }

            if (specialIdle.Count > 0)
            {
                timer = Random.Range(minTime, maxTime);
                startTimer = true;
            }
        }
    }
    void Update()
    {
        if (startTimer)
        {
            if (timer > 0)
            {
                timer -= Time.deltaTime;
            }

            // Setting startSpecialAnimation only changes the next completion; the timer then stays
            // off until a base animation turns it on again.
            if (timer <= 0)
            {
                startSpecialAnimation = true;

                if (endOfSpecialAnimation && specialIdle.Count > 0)
                {
                    GetIndexOfCurrentSpecialChild();
                    endOfSpecialAnimation = false;
                }

                timer = 0;
                startTimer = false;
            }
        }
    }
    void HandleComplete(Spine.TrackEntry entry)
    {
        if (loopDone)
        {
            if (startSpecialAnimation)
            {
                skeletonAnimation.state.SetAnimation(0,
                specialIdle[indexOfSpecialIdle]
                .objectIdleAnim[indexOfSpecialChildren].idleAnimation,
                specialIdle[indexOfSpecialIdle]
                .objectIdleAnim[indexOfSpecialChildren].loop);

                if (specialIdle[indexOfSpecialIdle]
                .objectIdleAnim[indexOfSpecialChildren].loop)
                {
                    loopDone = false;
                    StartCoroutine(LoopingAnimation(Random.Range(
                        specialIdle[indexOfSpecialIdle]
                        .objectIdleAnim[indexOfSpecialChildren].minimumDelay,
                        specialIdle[indexOfSpecialIdle]
                        .objectIdleAnim[indexOfSpecialChildren].maximumDelay)));
                }
                else
                    loopDone = true;

                indexOfSpecialChildren++;

                // Example: a group of three plays children 0, 1 and 2 on three completions; after
                // the third the index is 3, so the group ends and a new delay is drawn.
                if (countOfSpecialChildren == indexOfSpecialChildren)
                {
                    endOfSpecialAnimation = true;

                    timer = Random.Range(minTime, maxTime);
                    startSpecialAnimation = false;
                }
            }
            else
            {
                if (specialIdle.Count > 0)
                {
                    // Restarts the countdown with the delay drawn when the last special group
                    // ended; setting it again while counting changes nothing.
                    startTimer = true;
                }

                indexOfCategory = Random.Range(0, idleBase.Count);
                int anim = Random.Range(0, idleBase[indexOfCategory].objectIdleAnim.Count);

                skeletonAnimation.state.SetAnimation(0,
                    idleBase[indexOfCategory].objectIdleAnim[anim].idleAnimation,
                    idleBase[indexOfCategory].objectIdleAnim[anim].loop);

                if (idleBase[indexOfCategory].objectIdleAnim[anim].loop)
                {
                    loopDone = false;
                    StartCoroutine(LoopingAnimation(Random.Range(
                        idleBase[indexOfCategory].objectIdleAnim[anim].minimumDelay,
                        idleBase[indexOfCategory].objectIdleAnim[anim].maximumDelay)));
                }
                else
                    loopDone = true;
            }
        }
    }
    IEnumerator LoopingAnimation(float randomTime)
    {
        yield return new WaitForSeconds(randomTime);
        // Lets the next completion switch animation and clears SkeletonAnimation's loop setting.
        loopDone = true;
        skeletonAnimation.loop = false;
    }
    void StartOneAnimation()
    {
        int anim = Random.Range(0, idleBase[indexOfCategory].objectIdleAnim.Count);
        skeletonAnimation.state.SetAnimation(0,
            idleBase[indexOfCategory].objectIdleAnim[anim].idleAnimation,
            idleBase[indexOfCategory].objectIdleAnim[anim].loop);

        skeletonAnimation.state.Complete += HandleComplete;
    }
    void GetIndexOfCurrentSpecialChild()
    {
        // Chooses a special group at random and starts it at its first child.
        indexOfSpecialIdle = Random.Range(0, specialIdle.Count);
        countOfSpecialChildren = specialIdle[indexOfSpecialIdle].objectIdleAnim.Count;
        indexOfSpecialChildren = 0;
    }
}

[System.Serializable]
public class ObjectIdleBase
{
    public List<ObjectIdleAnimation> objectIdleAnim;
}

/// <summary>
/// Inspector entry giving the Spine animation name, whether it loops, and the range in seconds a
/// looped one keeps playing before the next switch.
/// </summary>
[System.Serializable]
public class ObjectIdleAnimation
{
    [SpineAnimation]
    public string idleAnimation;

    public bool loop;

    public float minimumDelay = 1;
    public float maximumDelay = 3;
}
