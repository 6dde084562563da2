// Stand-in for the Spine runtime and Spine.Unity: SkeletonGraphic and its animation state hold the tracks the code
// sets; with no skeleton data nothing is animated.
using UnityEngine.UI;

namespace Spine
{
    public class TrackEntry
    {
        public int TrackIndex { get; internal set; }
        public string Animation { get; internal set; }
        public bool Loop { get; set; }
        public float MixDuration { get; set; }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        /// <summary>
        /// Never raised in this stub, unlike the Spine runtime, which raises it each time a track's
        /// animation reaches its end, once per loop when looping.
        /// </summary>
        public event TrackEntryDelegate Complete;
        private readonly System.Collections.Generic.Dictionary<int, TrackEntry> m_Tracks = new System.Collections.Generic.Dictionary<int, TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) => m_Tracks[trackIndex] = new TrackEntry { TrackIndex = trackIndex, Animation = animationName, Loop = loop };
        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration) => m_Tracks[trackIndex] = new TrackEntry { TrackIndex = trackIndex, MixDuration = mixDuration };
        public TrackEntry GetCurrent(int trackIndex) => m_Tracks.TryGetValue(trackIndex, out var t) ? t : null;
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        public Spine.AnimationState AnimationState { get; } = new Spine.AnimationState();
    }
}
