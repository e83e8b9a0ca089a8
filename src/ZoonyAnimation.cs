/*
 * Runs the idle behaviour of a Spine character. After a one-second wait, Start either marks the
 * character sleeping and plays a wake-to-sleep clip, or picks a random idle category and
 * special-idle list, hooks HandleComplete to the animation state and starts the blink track on
 * ZoonyTrackAnimation. Each time a track-0 clip completes, HandleComplete plays the next base
 * idle. Once the Update timer has run out, it steps through the chosen special list instead and
 * then resets the timer. Looping clips are held until a random-delay coroutine sets loopDone.
 * Stop, ReStart and the slime methods pause or swap these handlers from outside.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Spine.Unity;
using Spine;
public class ZoonyAnimation : MonoBehaviour
{
    public static ZoonyAnimation ins;
    public bool isSleeping;
    int maxWait;
    public bool isReadyForZuper;
    bool loopDoneForOneAnim;
    public SkeletonAnimation skeletonAnimation;

    /// <summary>
    /// All idle clips use track 0, apart from track 1, which ZoonyTrackAnimation uses for blinks.
    /// </summary>
    const int IdleTrack = 0;

    /// <summary>
    /// Chosen once in Start: the idleBase category and the specialIdle list this character uses.
    /// </summary>
    int indexOfCategory;
    int indexOfSpecialIdle;

    [Header("Time to get spec anim")]
    public float minTime;
    public float maxTime;

    [Header("Idel Base")]
    public List<IdleBase> idleBase;

    [Header("Special Idle")]
    public List<IdleBase> specialIdle;

    [Header("Slime animation")]
    public List<ZoonyIdleAnimation> slimeAnim;
    /// <summary>
    /// Index of the slime clip the next completion plays; it wraps to 0 after the last one.
    /// </summary>
    int indexForSlime;
    bool loopDoneForSlime=true;

    /// <summary>
    /// Position of the current clip in the chosen category; -1 means the next completion plays
    /// entry 0.
    /// </summary>
    int index;
    /// <summary>
    /// Seconds left until a special idle is due; it counts down in Update only while startTimer is
    /// set.
    /// </summary>
    public float timer;
    bool startTimer;
    /// <summary>
    /// Set when the timer reaches zero; the next completion that passes the guards starts the
    /// special list instead of a base idle.
    /// </summary>
    bool startSpecialAnimation;

    bool stop;
    /// <summary>
    /// Position within the special list. It is kept across completions, so the list plays one clip
    /// per completion.
    /// </summary>
    int counterSpecialIdle;
    bool moveStep;
    /// <summary>
    /// False while a looping clip is being held; completions then change nothing until
    /// LoopingAnimation sets it back to true.
    /// </summary>
    bool loopDone = true;
    void Awake()
    {
        ins = this;
    }

    IEnumerator Start()
    {
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        // Without a SkeletonAnimation the coroutine ends and nothing else is set up.
        if (skeletonAnimation == null) yield break;

        yield return new WaitForSeconds(1);
        if (gameObject.name.Contains("Sleeping"))
        {
            isSleeping = true;
        }
        else
        {
            if (idleBase.Count > 0)
            {
                indexOfCategory = UnityEngine.Random.Range(0, idleBase.Count);
                indexOfSpecialIdle = UnityEngine.Random.Range(0, specialIdle.Count);
                // With several entries, index starts at -1 so the first Complete advances it to 0.
                // With one entry, StartOneAnimation plays index 0 directly. A zoony moved before
                // this point has had ReStart, whose handler and index are dropped here.
                skeletonAnimation.state.Complete -= HandleComplete;
                index = 0;
                if (idleBase[indexOfCategory].zoonyIdleAnim.Count > 1)
                {
                    index = -1;
                    skeletonAnimation.state.Complete += HandleComplete;
                }
                else
                {
                    StartOneAnimation();
                }
                startTimer = true;
                // The first special idle is due a random number of seconds from now, between
                // minTime and maxTime.
                timer = UnityEngine.Random.Range(minTime, maxTime);

            }
            // Blinking starts for every character that isn't sleeping, even when idleBase is
            // empty.
            GetComponent<ZoonyTrackAnimation>().StartTrack();
        }
        if (isSleeping)
            StartCoroutine(Sleeping());
    }

    private void Update()
    {
        // The countdown clamps at zero and leaves startSpecialAnimation raised; HandleComplete
        // clears both flags after the special list ends.
        if (startTimer)
        {
            if (timer > 0)
            {
                timer -= Time.deltaTime;
            }
            if (timer <= 0)
            {
                timer = 0;
                startSpecialAnimation = true;
            }
        }
    }

    /// <summary>
    /// Plays the wake-to-sleep transition through AnimationName, then after 1.8 seconds switches to
    /// the looping sleep clip.
    /// </summary>
    public IEnumerator Sleeping()
    {
        skeletonAnimation.AnimationName = "wake_sleep_trans";
        yield return new WaitForSeconds(1.8f);
        skeletonAnimation.loop = true;
        skeletonAnimation.AnimationName = "sleepLoop";
    }

    /// <summary>
    /// When the clip passed in is named Spawn and SoundManager.ins.GetSound is false, plays the
    /// spawn source, then removes itself from the Complete event.
    /// </summary>
    void HandleStart(TrackEntry entry)
    {
        if (entry.Animation.Name == "Spawn")
        {
            Debug.Log("Spawn");
            if (!SoundManager.ins.GetSound)
            {
                GetComponent<ZoonyAudioSourceManager>().spawnAudioSource.Play();
            }
        }
        skeletonAnimation.state.Complete -= HandleStart;
    }
    void HandleComplete(TrackEntry entry)
    {
        // A finished level, the SlimeZoony tag, isReadyForZuper and stop each make the completion
        // do nothing.
        if (LevelController.ins.isLevelFinish)
        {
            return;
        }
        if (gameObject.tag == "SlimeZoony")
        {
            return;
        }
        if (isReadyForZuper)
        {
            return;
        }
        if (stop)
        {
            return;
        }
        // When NumberOfAvailablePositionOnMap returns 4 or less, idle_wow plays once; its own
        // completion comes back here, so it repeats for as long as that count stays low.
        if (LevelController.ins.NumberOfAvailablePositionOnMap() <= 4)
        {
            skeletonAnimation.state.SetAnimation(IdleTrack, "idle_wow", false);
            return;
        }
        if (loopDone)
        {
            if (startSpecialAnimation)
            {
                // Example with a three-clip special list: completions play clips 0, 1 and 2. After
                // clip 2 the counter wraps to 0, the special phase ends and a new delay is drawn,
                // while startTimer stays off until the next base idle turns it back on.
                skeletonAnimation.state.SetAnimation(IdleTrack, specialIdle[indexOfSpecialIdle].zoonyIdleAnim[counterSpecialIdle].idleAnimation, specialIdle[indexOfSpecialIdle].zoonyIdleAnim[counterSpecialIdle].loop);
                if (specialIdle[indexOfSpecialIdle].zoonyIdleAnim[counterSpecialIdle].loop)
                {
                    loopDone = false;
                    StartCoroutine(LoopingAnimation(UnityEngine.Random.Range(specialIdle[indexOfSpecialIdle].zoonyIdleAnim[counterSpecialIdle].minimumDelay, specialIdle[indexOfSpecialIdle].zoonyIdleAnim[counterSpecialIdle].maximumDelay)));
                }
                else
                {
                    loopDone = true;

                }

                counterSpecialIdle += 1;
                if (counterSpecialIdle == specialIdle[indexOfSpecialIdle].zoonyIdleAnim.Count)
                {
                    counterSpecialIdle = 0;
                    startSpecialAnimation = false;
                    startTimer = false;
                    timer = UnityEngine.Random.Range(minTime, maxTime);
                }
            }

            else
            {
                // Example with three base clips and index -1: completions play 0, 1, 2, 0 and so
                // on, and each one turns the special-idle countdown back on.
                startTimer = true;
                index++;
                if (index == idleBase[indexOfCategory].zoonyIdleAnim.Count)
                {
                    index = 0;
                }

                skeletonAnimation.state.SetAnimation(IdleTrack, idleBase[indexOfCategory].zoonyIdleAnim[index].idleAnimation, idleBase[indexOfCategory].zoonyIdleAnim[index].loop);
                if (idleBase[indexOfCategory].zoonyIdleAnim[index].loop)
                {
                    loopDone = false;
                    // The looping clip keeps cycling until the random delay, between minimumDelay
                    // and maximumDelay seconds, runs out.
                    StartCoroutine(LoopingAnimation(UnityEngine.Random.Range(idleBase[indexOfCategory].zoonyIdleAnim[index].minimumDelay, idleBase[indexOfCategory].zoonyIdleAnim[index].maximumDelay)));
                }
                else
                {
                    loopDone = true;
                }
            }


        }
    }
    /// <summary>
    /// After the wait, the next Complete raised at the end of a loop cycle passes the loopDone
    /// check and replaces the clip.
    /// </summary>
    IEnumerator LoopingAnimation(float randomTime)
    {
        yield return new WaitForSeconds(randomTime);
        loopDone = true;
        skeletonAnimation.loop = false;
    }
    /// <summary>
    /// Plays the entry at index, which stays 0 for a one-entry category because HandleComplete
    /// wraps it straight back. Then it subscribes HandleComplete, so idle_wow and special idles can
    /// still follow.
    /// </summary>
    void StartOneAnimation()
    {
        Debug.Log("StartOneAnimation");
        skeletonAnimation.state.SetAnimation(IdleTrack, idleBase[indexOfCategory].zoonyIdleAnim[index].idleAnimation, idleBase[indexOfCategory].zoonyIdleAnim[index].loop);
        // Stop keeps the handler of a one-entry category, so it is added only once.
        skeletonAnimation.state.Complete -= HandleComplete;
        skeletonAnimation.state.Complete += HandleComplete;
    }
    /// <summary>
    /// Makes HandleComplete ignore completions; a multi-entry category also loses its subscription,
    /// which ReStart adds back.
    /// </summary>
    public void Stop()
    {
        stop = true;
        if (idleBase[indexOfCategory].zoonyIdleAnim.Count > 1)
        {
            skeletonAnimation.state.Complete -= HandleComplete;
        }
    }
    /// <summary>
    /// Clears the stop and the loop hold. A multi-entry category plays idle_2 once with index -1,
    /// so its completion resumes the list at entry 0. A one-entry category replays its single clip.
    /// </summary>
    public void ReStart()
    {
        stop = false;
        loopDone = true;
        if (idleBase[indexOfCategory].zoonyIdleAnim.Count > 1)
        {
            skeletonAnimation.loop = false;
            index = -1;
            skeletonAnimation.state.SetAnimation(IdleTrack, "idle_2", false);
            skeletonAnimation.state.Complete += HandleComplete;
        }
        else
        {
            StartOneAnimation();
        }
    }
    public void NoPathAnimation()
    {
        skeletonAnimation.state.SetAnimation(IdleTrack, "shakeHead", false);
        // ReStart runs after the shakeHead entry's AnimationEnd seconds, so idling resumes once
        // the head shake is over.
        Invoke("ReStart", skeletonAnimation.state.GetCurrent(IdleTrack).AnimationEnd);
    }
    #region Slime Zoony
    /// <summary>
    /// Moves completions from HandleComplete to HandleSlimeComplete and plays slime clip 0 at once;
    /// indexForSlime then points at the clip to play next.
    /// </summary>
    public void StartSlimeZoonyAnimation()
    {
        skeletonAnimation.state.Complete -= HandleComplete;
        skeletonAnimation.state.Complete += HandleSlimeComplete;
        indexForSlime = 0;
        skeletonAnimation.state.SetAnimation(IdleTrack, slimeAnim[indexForSlime].idleAnimation, slimeAnim[indexForSlime].loop);
        if (slimeAnim[indexForSlime].loop)
        {
            loopDoneForSlime = false;
            StartCoroutine(LoopingSlimeAnimation(UnityEngine.Random.Range(slimeAnim[indexForSlime].minimumDelay, slimeAnim[indexForSlime].maximumDelay)));
        }
        else
        {
            loopDoneForSlime = true;
        }
        indexForSlime++;
        if (indexForSlime == slimeAnim.Count)
        {
            indexForSlime = 0;
        }
    }
    /// <summary>
    /// Removes the slime handler and falls back to ReStart, which subscribes HandleComplete again
    /// and restarts the idle list.
    /// </summary>
    public void StopSlimeZoonyAnimation()
    {
        skeletonAnimation.state.Complete -= HandleSlimeComplete;
        ReStart();
    }
    /// <summary>
    /// Uses the same hold as HandleComplete; with two clips the order is 0, 1, 0, 1 and so on.
    /// </summary>
    void HandleSlimeComplete(TrackEntry entry)
    {
        if (loopDoneForSlime)
        {
            skeletonAnimation.state.SetAnimation(IdleTrack, slimeAnim[indexForSlime].idleAnimation, slimeAnim[indexForSlime].loop);
            if (slimeAnim[indexForSlime].loop)
            {
                loopDoneForSlime = false;
                StartCoroutine(LoopingSlimeAnimation(UnityEngine.Random.Range(slimeAnim[indexForSlime].minimumDelay, slimeAnim[indexForSlime].maximumDelay)));
            }
            else
            {
                loopDoneForSlime = true;
            }
            indexForSlime++;
            if(indexForSlime == slimeAnim.Count)
            {
                indexForSlime = 0;
            }
        }
    }
    IEnumerator LoopingSlimeAnimation(float randomTime)
    {
        yield return new WaitForSeconds(randomTime);
        loopDoneForSlime = true;
        skeletonAnimation.loop = false;
    }
    #endregion
}
/// <summary>
/// One idle category, whose clips play in list order, one per track-0 completion.
/// </summary>
[Serializable]
public class IdleBase
{
    public List<ZoonyIdleAnimation> zoonyIdleAnim;
}

/// <summary>
/// The delays are the random hold range in seconds for a looping clip; clips that don't loop ignore
/// them.
/// </summary>
[Serializable]
public class ZoonyIdleAnimation
{
    [SpineAnimation] public string idleAnimation;
    public bool loop;
    public float minimumDelay = 1;
    public float maximumDelay = 3;
}
