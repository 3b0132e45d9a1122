// Stand-in for Spine's Unity runtime (Spine, Spine.Unity): SkeletonGraphic whose AnimationState records the animation set.
using UnityEngine;

namespace Spine
{
    public class TrackEntry { }

    public class AnimationState
    {
        public string Current;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Current = animationName;
            return new TrackEntry();
        }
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
