/*
 * Defers UI element rebuilds until just before canvases render. MarkDirtyForRebuild wraps an
 * element in a pooled runner and appends it to a static queue, and the static constructor hooks
 * perform_update onto Canvas.preWillRenderCanvases. perform_update snapshots the queue into a
 * reusable buffer, clears the queue and runs each runner, which calls OnRebuild and then returns
 * itself to the pool. ForceRebuild forces canvas updates repeatedly until the queue is empty or a
 * loop cap is reached.
 */
using System;
using System.Collections.Generic;
using pure.utils.debug;
using pure.utils.memory;
using UnityEngine;

namespace pure.ui
{
    public class UIRebuilder
    {
        private static readonly ObjectPool<UIRebuilder> s_pool = new ObjectPool<UIRebuilder>();
        private static readonly List<UIRebuilder> s_queue = new List<UIRebuilder>();

        public static void ForceRebuild()
        {
            Canvas.ForceUpdateCanvases();
            var i = 0;
            // Elements queued while rebuilding keep this loop going, but the pre-increment caps it
            // at nine further calls.
            while (s_queue.Count != 0 && ++i < 10)
                Canvas.ForceUpdateCanvases();
        }

        const int STEP = 32;

        /// <summary>
        /// Doubles size until it reaches want; with size 32 and want 70 it goes 32, 64, 128.
        /// </summary>
        private static int next_size(int size, int want)
        {
            while (size < want)
            {
                size <<= 1;
                if (size >= int.MaxValue)
                    throw new Exception("overflow");
            }
            return size;
        }

        static UIRebuilder()
        {
            // Removing before adding keeps a single subscription.
            Canvas.preWillRenderCanvases -= perform_update;
            Canvas.preWillRenderCanvases += perform_update;
        }
        
        /// <summary>
        /// Reused between passes and only ever grows, so steady frames allocate nothing.
        /// </summary>
        private static UIRebuilder[] buffer = new UIRebuilder[STEP];

        private static void perform_update()
        {
            // s_updating stops a nested canvas update from re-entering a pass that is still
            // running.
            if (!s_updating && s_queue.Count > 0)
            {
                s_updating = true;

                var length = s_queue.Count;
                var want = next_size(buffer.Length, length);
                if (want != buffer.Length)
                {
                    buffer = new UIRebuilder[want];
                }
                // Copying and then clearing lets rebuilds that mark more elements add them to a
                // fresh queue for a later pass, without changing the list being walked.
                s_queue.CopyTo(buffer);
                s_queue.Clear();
                for (var i = 0; i < length; ++i)
                {
                    var runner = buffer[i];
                    // Clears the slot so the buffer holds no pooled runner between passes.
                    buffer[i] = null;
                    runner.execute();
                }

                s_updating = false;
            }
        }

        public static void MarkDirtyForRebuild(IUIRebuildElement element)
        {
            if (element == null)
                return;

            var monobehavior = element as Behaviour;

            // && binds tighter than ||, so an element that is not a Behaviour is always queued
            // with no duplicate check, and a Behaviour is queued only when it is active and not
            // already queued.
            if (monobehavior == null || monobehavior.isActiveAndEnabled && !contains(element))
            {
                var runner = s_pool.Get();
                // The implicit Unity bool conversion records whether the element was a live
                // Behaviour when it was queued.
                runner._iscomp = monobehavior;
                runner._element = element;
                s_queue.Add(runner);
            }
        }

        private static bool contains(IUIRebuildElement elements)
        {
            for (var i = 0; i < s_queue.Count; i++)
            {
                if (s_queue[i]._element == elements)
                    return true;
            }
            return false;
        }

        void execute()
        {
            var behaviour = this._element as Behaviour;
            // Skips elements that were Behaviours when queued but have since been destroyed or
            // disabled.
            if (_iscomp && (behaviour == null || !behaviour.isActiveAndEnabled))
                return;
            try
            {
                _element.OnRebuild();
            }
            catch (Exception e)
            {
                GlobalLogger.Error(e);
            }
            finally
            {
                // The runner is cleared before release so the pool keeps no reference to the
                // element.
                _element = null;
                _fullName = string.Empty;
                s_pool.Release(this);
            }
        }

        private static bool s_updating;
        private IUIRebuildElement _element;
        private string _fullName;
        private bool _iscomp;

        /// <summary>
        /// Builds the label once and caches it in _fullName until the runner is cleared.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(_fullName))
                return _fullName;
            if (_iscomp)
                _fullName = GameObjectUtils.GetFullPath(((Behaviour) _element).transform, null);
            else
                _fullName = string.Empty;
            _fullName = "(UI Rebuilder for) " + _fullName + ":" + _element?.ToString();
            return _fullName;
        }
    }
}
