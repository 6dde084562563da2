/*
 * Coroutine and helper extensions for legacy Animation components and Animator transitions. The
 * PlayProcess variants reset, play and sample the component, then yield once per frame until
 * playback ends. The clip overload first empties the component through Clear, and the default-clip
 * overload finishes by snapping enabled states to normalized time 1 through SetNotmalizeTime.
 */
using System.Collections;
using UnityEngine;

namespace pure.utils.animation
{
    public static class AnimationExtentsions
    {
        public static void Clear(this Animation a)
        {
            if (!a) return;
            foreach (AnimationState animationState in a)
            {
                a.RemoveClip(animationState.clip);
            }
        }

        public static IEnumerator WaitTransitionDone(this Animator a, int layer = 0)
        {
            if (a)
            {
                // Gives the Animator one update before polling, then waits out any transition on
                // the given layer.
                yield return null;
                while (a.IsInTransition(layer))
                    yield return null;
            }
        }

        public static IEnumerator PlayProcess(this Animation a, PlayMode mode = PlayMode.StopAll)
        {
            var clip = a.clip;
            if (clip) clip.legacy = true;
            a.wrapMode = WrapMode.Once;
            a.Stop();
            foreach (AnimationState animationState in a)
            {
                if (a.clip) a.clip.legacy = true;
                animationState.time = 0;
                animationState.normalizedTime = 0;
            }
            a.Play(mode);
            // Sample applies the rewound first frame now rather than on the next update.
            a.Sample();
            foreach (AnimationState animationState in a)
            {
                var state = animationState;
                var played = false;
                // States are awaited one after another. A state counts as finished at 0.995, or
                // when it drops back below 0.1 after having passed it: 0.05, 0.4, 0.9, 0.02 ends
                // at 0.02.
                while (state)
                {
                    var n = state.normalizedTime;
                    if (n >= 0.1f)
                        played = true;
                    if (n >= 0.995 || (played&&n<0.1f)) break;
                    yield return null;
                }
                if (!a) break;
            }
            // Forces the final pose, so the result does not depend on the frame where polling
            // stopped.
            SetNotmalizeTime(a, 1);
            a.Sample();
        }

        public static IEnumerator PlayProcess(this Animation a, AnimationClip clip, PlayMode mode = PlayMode.StopAll)
        {
            clip.legacy = true;
            a.Stop();
            a.Clear();
            a.AddClip(clip, clip.name);
            a.clip = clip;
            a.wrapMode = WrapMode.Once;
            a.Rewind();
            a.Play(mode);
            a.Sample();
            while (a.isPlaying)
                yield return null;
        }
        public static void SetNotmalizeTime(this Animation a, float v)
        {
            if (!a) return;
            foreach (AnimationState animationState in a)
            {
                if (animationState && animationState != null && animationState.enabled)
                    animationState.normalizedTime = v;
            }
        }
    }
}
