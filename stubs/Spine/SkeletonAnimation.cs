// Stand-in for the Spine runtime for Unity (namespace Spine.Unity): SkeletonAnimation, the component
// that plays a skeleton's animations, and SkeletonDataAsset. Not Spine: written from the game's calls.
// Nothing is drawn. The component's Update advances its AnimationState by Time.deltaTime, so animations
// run only while it is enabled on an active object; while one plays a one-shot animation, the host
// counts frame work as pending (Host.FrameWorkPending).
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    /// <summary>A skeleton's exported data; here only the source of an AnimationStateData.</summary>
    public class SkeletonDataAsset : Object
    {
        private AnimationStateData stateData;

        /// <summary>The mixing setup for the skeleton's animations, made once.</summary>
        public AnimationStateData GetAnimationStateData()
        {
            return stateData ?? (stateData = new AnimationStateData());
        }
    }

    /// <summary>Plays a Spine skeleton's animations on a game object.</summary>
    public class SkeletonAnimation : MonoBehaviour
    {
        private static readonly List<SkeletonAnimation> awake = new List<SkeletonAnimation>();

        public SkeletonDataAsset skeletonDataAsset = new SkeletonDataAsset();

        private AnimationState _state;
        private Skeleton _skeleton;

        static SkeletonAnimation()
        {
            Host.FrameWorkPending.Add(PlaysOneShot);
        }

        /// <summary>
        /// The animation state the component plays; made from skeletonDataAsset when first needed (a
        /// copied component makes its own), and may be replaced.
        /// </summary>
        public AnimationState state
        {
            get
            {
                if (_state == null || !ReferenceEquals(_state.owner, this))
                    _state = new AnimationState(skeletonDataAsset.GetAnimationStateData()) { owner = this };
                return _state;
            }
            set
            {
                _state = value;
                if (value != null) value.owner = this;
            }
        }

        /// <summary>The skeleton the animations pose.</summary>
        public Skeleton skeleton
        {
            get { return _skeleton ?? (_skeleton = new Skeleton()); }
        }

        private void Awake()
        {
            awake.Add(this);
        }

        private void Update()
        {
            if (_state != null && ReferenceEquals(_state.owner, this)) _state.Update(Time.deltaTime);
        }

        /// <summary>True while an enabled, active component plays an animation that will end by itself.</summary>
        private static bool PlaysOneShot()
        {
            awake.RemoveAll(a => a == null);
            foreach (SkeletonAnimation a in awake)
                if (a.isActiveAndEnabled && a._state != null && ReferenceEquals(a._state.owner, a) && a._state.PlaysOneShot) return true;
            return false;
        }
    }
}
