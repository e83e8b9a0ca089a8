// Stand-in for spine-unity (Spine.Unity): the SkeletonAnimation component, which builds a Skeleton
// and an AnimationState from its SkeletonDataAsset and advances the state by Time.deltaTime each
// frame; SkeletonDataAsset, the asset holding a skeleton file in Spine's JSON export format; and
// the inspector attributes SpineAnimation, SpineEvent and SpineSkin.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        /// <summary>Whether the animation set through AnimationName loops.</summary>
        public bool loop;
        [NonSerialized] public Spine.AnimationState state;
        [NonSerialized] public Skeleton skeleton;
        [SerializeField] string _animationName;

        public Spine.AnimationState AnimationState { get { Initialize(false); return state; } }
        public Skeleton Skeleton { get { Initialize(false); return skeleton; } }

        /// <summary>
        /// The animation on track 0. Setting it starts that animation on track 0 with `loop`, unless
        /// it already plays with the same loop setting.
        /// </summary>
        public string AnimationName
        {
            get
            {
                if (state == null)
                    return _animationName;
                TrackEntry entry = state.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                if (_animationName == value && state != null && state.GetCurrent(0) != null && state.GetCurrent(0).Loop == loop)
                    return;
                _animationName = value;
                if (state != null)
                    state.SetAnimation(0, value, loop);
            }
        }

        void Awake()
        {
            Initialize(false);
        }

        void Update()
        {
            if (state != null)
                state.Update(Time.deltaTime);
        }

        /// <summary>
        /// Builds a new Skeleton with initialSkinName and a new AnimationState playing AnimationName.
        /// Without overwrite, an initialized component is left as it is.
        /// </summary>
        public void Initialize(bool overwrite)
        {
            if ((state != null && !overwrite) || skeletonDataAsset == null)
                return;
            SkeletonData data = skeletonDataAsset.GetSkeletonData(false);
            skeleton = new Skeleton(data);
            if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default")
                skeleton.SetSkin(initialSkinName);
            state = new Spine.AnimationState(data);
            if (!string.IsNullOrEmpty(_animationName))
                state.SetAnimation(0, _animationName, loop);
        }
    }

    public class SkeletonDataAsset : ScriptableObject
    {
        public TextAsset skeletonJSON;
        SkeletonData skeletonData;

        /// <summary>Parses skeletonJSON once.</summary>
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData == null)
                skeletonData = new SkeletonData(skeletonJSON.text);
            return skeletonData;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineEvent : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineSkin : Attribute { }
}
