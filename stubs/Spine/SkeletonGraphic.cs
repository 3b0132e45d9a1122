// Stand-in for Spine's Unity runtime (Spine, Spine.Unity): SkeletonGraphic whose AnimationState records the animation set.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class TrackEntry
    {
        public int TrackIndex;
        public string AnimationName;
        public bool Loop;
    }

    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return tracks[trackIndex] = new TrackEntry { TrackIndex = trackIndex, AnimationName = animationName, Loop = loop };
        }

        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out var e) ? e : null;
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        Spine.AnimationState state;
        public Spine.AnimationState AnimationState => state ?? (state = new Spine.AnimationState());
    }
}
