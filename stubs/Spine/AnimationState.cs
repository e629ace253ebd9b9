// Stand-in for the Spine runtime (namespace Spine, the old 2.x API): AnimationState with its tracks and
// the Complete and End events, AnimationStateData, TrackEntry and Skeleton. Not Spine: written from the
// game's calls. No animation data is read: every animation lasts 1 second of game time
// (AnimationState.AnimationLength). A looping one raises Complete at the end of each loop; a one-shot
// one raises Complete, then leaves its track and raises End. One replaced on its track raises End.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    /// <summary>The mixing setup an AnimationState is made from; nothing here is read.</summary>
    public class AnimationStateData
    {
        internal AnimationStateData()
        {
        }
    }

    /// <summary>One animation playing on one track.</summary>
    public class TrackEntry
    {
        internal string animationName;
        internal bool loop;
        internal float time;
        internal int loopsDone;
        internal int setFrame;
    }

    /// <summary>The bones and slots of one skeleton; only the pose reset is called.</summary>
    public class Skeleton
    {
        internal Skeleton()
        {
        }

        /// <summary>Puts the bones and slots back in the setup pose; nothing is posed here.</summary>
        public void SetToSetupPose()
        {
        }
    }

    /// <summary>Plays animations on numbered tracks and tells when they complete and end.</summary>
    public class AnimationState
    {
        /// <summary>How long every animation lasts, in seconds of game time.</summary>
        internal const float AnimationLength = 1f;

        private const float Epsilon = 1e-4f;

        /// <summary>Handler for End: the state and the track.</summary>
        public delegate void TrackDelegate(AnimationState state, int trackIndex);

        /// <summary>Handler for Complete: the state, the track and the loops done so far.</summary>
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

        private readonly List<TrackEntry> tracks = new List<TrackEntry>();

        /// <summary>The SkeletonAnimation that plays this state; a copied component, sharing the reference, makes its own.</summary>
        internal object owner;

        /// <summary>Raised when an animation leaves its track: finished (one-shot) or replaced.</summary>
        public event TrackDelegate End;

        /// <summary>Raised each time an animation reaches its end (each loop, for a looping one).</summary>
        public event CompleteDelegate Complete;

        /// <summary>A state with no animation on any track.</summary>
        public AnimationState(AnimationStateData data)
        {
        }

        /// <summary>Plays an animation on a track from its start, replacing what the track played.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (tracks.Count <= trackIndex) tracks.Add(null);
            TrackEntry old = tracks[trackIndex];
            var entry = new TrackEntry { animationName = animationName, loop = loop, setFrame = Time.frameCount };
            tracks[trackIndex] = entry;
            if (old != null) RaiseEnd(trackIndex);
            return entry;
        }

        /// <summary>True while some track plays an animation that will end by itself.</summary>
        internal bool PlaysOneShot
        {
            get
            {
                foreach (TrackEntry e in tracks)
                    if (e != null && !e.loop) return true;
                return false;
            }
        }

        /// <summary>
        /// Advances every track by the time given. An animation set during the current frame starts
        /// counting from the next one, so its time is the game time since it was set.
        /// </summary>
        internal void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry e = tracks[i];
                if (e == null || e.setFrame == Time.frameCount) continue;
                e.time += delta;
                while (tracks[i] == e && e.time >= AnimationLength * (e.loopsDone + 1) - Epsilon)
                {
                    e.loopsDone++;
                    RaiseComplete(i, e.loopsDone);
                    if (e.loop || tracks[i] != e) continue;
                    tracks[i] = null;
                    RaiseEnd(i);
                }
            }
        }

        private void RaiseComplete(int trackIndex, int loopCount)
        {
            try
            {
                Complete?.Invoke(this, trackIndex, loopCount);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        private void RaiseEnd(int trackIndex)
        {
            try
            {
                End?.Invoke(this, trackIndex);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }
}
