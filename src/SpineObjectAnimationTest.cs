/*
 * Idle player for testing. One second after start it picks a random base category and plays that
 * category's first animation. On each Complete event, TestComplete plays the next animation in
 * list order and wraps back to the first. The special-idle countdown in Update and the
 * HandleComplete logic match SpineObjectAnimation: random base picks, ordered special groups, and
 * looped animations held through loopDone and LoopingAnimation.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class SpineObjectAnimationTest : MonoBehaviour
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

    public float timer;

    bool startTimer;
    bool startSpecialAnimation;
    bool stop;

    bool endOfSpecialAnimation = true;

    bool loopDone = true;

    /// <summary>
    /// Position, in the chosen category's list, of the animation now playing.
    /// </summary>
    int indexTest;

    IEnumerator Start()
    {
        skeletonAnimation = GetComponent<SkeletonAnimation>();

        if (skeletonAnimation == null)
            yield break;

        yield return new WaitForSeconds(1.0f);

        if (idleBase.Count > 0)
        {
            indexOfCategory = Random.Range(0, idleBase.Count);

            // Both branches start the category's first animation, so its size does not change
            // startup here.
            if (idleBase[indexOfCategory].objectIdleAnim.Count > 1)
            {
                StartOneAnimation();
            }
            else
            {
                StartOneAnimation();
            }

            // The countdown runs only when special groups exist.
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

            // At zero, marks a special group as due and picks one if none is running; the
            // countdown then stops.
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
        // When called, does nothing while a looped animation is still held, since Spine also
        // raises Complete at the end of each loop pass.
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

                // Moves to the next child; when the index reaches the group count, the group is
                // done and a fresh delay between minTime and maxTime is drawn.
                indexOfSpecialChildren++;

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
                    startTimer = true;
                }

                // Picks a new random category and animation; a looped one is held for a random
                // time between its minimum and maximum delay.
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
        // After the delay, lets the next completion switch animation and turns off
        // SkeletonAnimation's loop setting.
        yield return new WaitForSeconds(randomTime);
        loopDone = true;
        skeletonAnimation.loop = false;
    }

    void StartOneAnimation()
    {
        Debug.Log("SpineObjectAnimationTest : StartOneAnimation");
        
        skeletonAnimation.state.SetAnimation(0,
            idleBase[indexOfCategory].objectIdleAnim[0].idleAnimation,
            idleBase[indexOfCategory].objectIdleAnim[0].loop);

        indexTest = 0;

        // Subscribed after the first SetAnimation, so the first completion moves to index 1.
        skeletonAnimation.state.Complete += TestComplete;
    }

    void TestComplete(Spine.TrackEntry entry)
    {
        // Example with three animations: indexTest goes 0, 1, 2, then reaches 3, which equals the
        // count and wraps to 0; with one animation, the same animation is set again each time.
        indexTest += 1;
        if (indexTest == idleBase[indexOfCategory].objectIdleAnim.Count)
        {
            indexTest = 0;
        }

        skeletonAnimation.state.SetAnimation(0,
            idleBase[indexOfCategory].objectIdleAnim[indexTest].idleAnimation,
            idleBase[indexOfCategory].objectIdleAnim[indexTest].loop);
    }

    void GetIndexOfCurrentSpecialChild()
    {
        Debug.Log("SpineObjectAnimationTest : GetIndexOfCurrentSpecialChild");
        // Picks a random group, stores its animation count, and makes the first child the next to
        // play.
        indexOfSpecialIdle = Random.Range(0, specialIdle.Count);
        countOfSpecialChildren = specialIdle[indexOfSpecialIdle].objectIdleAnim.Count;
        indexOfSpecialChildren = 0;
    }
}

/// <summary>
/// Same shape as ObjectIdleBase: a list of ObjectIdleAnimation entries for the inspector.
/// </summary>
[System.Serializable]
public class ObjectIdleBaseTest
{
    public List<ObjectIdleAnimation> objectIdleAnim;
}

/// <summary>
/// Same fields and defaults as ObjectIdleAnimation: the Spine animation name, a loop flag, and a
/// default hold range of 1 to 3 seconds for looped animations.
/// </summary>
[System.Serializable]
public class ObjectIdleAnimationTest
{
    [SpineAnimation]
    public string idleAnimation;

    public bool loop;

    public float minimumDelay = 1;
    public float maximumDelay = 3;
}
