/*
 * Repeats a Spine sequence on track 0: StartupName plays once, ZZShowName loops for
 * runWalkDuration seconds, then EndName plays and half a second passes before the next round.
 * Start caches the AnimationState and Skeleton before starting the coroutine that uses them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;

namespace Spine.Unity.Examples
{
    public class SpineAnimationStack : MonoBehaviour
    {

        [SpineAnimation]
        public string StartupName;
        [SpineAnimation]
        public string ZZShowName;
        [SpineAnimation]
        public string EndName;


        [SpineEvent]
        public string test;

        SkeletonAnimation skeletonAnimation;
        public AnimationState spineAnimationState;
        public Skeleton skeleton;


        public float runWalkDuration = 15;

        void Start()
        {

            skeletonAnimation = GetComponent<SkeletonAnimation>();

            spineAnimationState = skeletonAnimation.AnimationState;
            skeleton = skeletonAnimation.Skeleton;

            StartCoroutine(DoDemoRoutine());
        }

        IEnumerator DoDemoRoutine()
        {
            while (true)
            {
                spineAnimationState.SetAnimation(0, StartupName, false);
                // Delay 0 queues ZZShowName to begin when StartupName finishes; SetAnimation on
                // the next step replaces it on the track at once.
                spineAnimationState.AddAnimation(0, ZZShowName, true, 0);
                yield return new WaitForSeconds(runWalkDuration);

                spineAnimationState.SetAnimation(0, EndName, false);
                yield return new WaitForSeconds(0.5f);

            }
        }
    }
}
