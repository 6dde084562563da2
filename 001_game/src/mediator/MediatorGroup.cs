/*
 * Collects the culling components of shown panels into one shared set and, on the next UI rebuild
 * after that set changes, orders them by depth and walks them from the topmost down. The walk
 * re-enables each layer it passes and stops at the first panel that hides what lies below, handing
 * that layer to CanvasManager.UpdateLayer. It then switches the 3D scene off if any panel reached
 * hides the scene. Components enter through Add on show and leave through Remove on hide, and
 * SetVisible pauses the whole pass and hides the root UI layer.
 */
using System.Collections.Generic;
using game.manager;
using game.mediator.comp;
using game.ui;
using pure.database;
using pure.ui;
using pure.utils.memory;

namespace game.mediator
{
    public class MediatorGroup : IUIRebuildElement
    {
        /// <summary>
        /// Single instance behind the static Add, Remove and SetVisible calls; it is also the
        /// element handed to UIRebuilder.
        /// </summary>
        static readonly MediatorGroup s_instance = new MediatorGroup();
        /// <summary>
        /// Current membership; a hash set, so a repeated Add is ignored and Remove reports whether
        /// anything changed.
        /// </summary>
        private readonly HashSet<MediatorComp_Culling> _pending = new HashSet<MediatorComp_Culling>();
        /// <summary>
        /// Sorted snapshot of _pending, rebuilt only in OnRebuild and read by the two walks that
        /// follow it.
        /// </summary>
        private readonly List<MediatorComp_Culling> _culls = new List<MediatorComp_Culling>();

        /// <summary>
        /// Set when membership changes and cleared when OnRebuild consumes it; while set, further
        /// changes don't schedule another rebuild.
        /// </summary>
        private bool _sortInvalid;
        static readonly view_compare s_compare = new view_compare();
        private bool _visible = true;

        class view_compare : ArrayObjectComparer<MediatorComp_Culling>
        {
            /// <summary>
            /// Returns 1 whenever a's depth is greater or equal and -1 otherwise, so the sorted
            /// list ends with the deepest entry: depths 3, 1, 2 sort to 1, 2, 3.
            /// </summary>
            protected override int CompareUnit(MediatorComp_Culling a, MediatorComp_Culling b)
            {
                var da = a.depth;
                var db = b.depth;
                if(da >= db)
                {
                    return 1;
                }

                return -1;
            }
        }

        public static void Add(MediatorComp_Culling comp)
        {
            s_instance.add_comp(comp);
        }

        public static void Remove(MediatorComp_Culling comp)
        {
            s_instance.remove_comp(comp);
        }
        
        public static void SetVisible(bool val)
        {
            s_instance.set_visible(val);
        }

       
        /// <summary>
        /// Falls back to the debug UI layer when no UI group exists.
        /// </summary>
        private static Layer root()
        {
            if(CanvasManager.uiGroup == null)
            {
                return CanvasManager.debugUILayer;
            }

            return CanvasManager.uiGroup;
        }

        private void add_comp(MediatorComp_Culling comp)
        {
            if(!_pending.Contains(comp))
            {
                _pending.Add(comp);
                mark_dirty();
            }
        }

        private void remove_comp(MediatorComp_Culling comp)
        {
            var b = _pending.Remove(comp);
            if(b)
            {
                mark_dirty();
            }
        }

        /// <summary>
        /// Schedules a rebuild only on the first change after the last rebuild and only while
        /// visible; a change while hidden leaves the flag set so set_visible can schedule it later.
        /// </summary>
        private void mark_dirty()
        {
            if(!_sortInvalid)
            {
                _sortInvalid = true;
                if(_visible)
                {
                    UIRebuilder.MarkDirtyForRebuild(this);
                }
            }
        }

        /// <summary>
        /// Leaves _sortInvalid untouched while hidden, so the pending work survives until
        /// set_visible(true) reschedules it. hide_layer must run before show_hide_scene: it sets
        /// layer.enabled and mediator.visible on the entries it passes, and hideScene only counts
        /// for entries whose layer is enabled and whose mediator is visible.
        /// </summary>
        void IUIRebuildElement.OnRebuild()
        {
            if(!_visible)
            {
                return;
            }

            if(_sortInvalid)
            {
                _sortInvalid = false;
                sort_mediator();
                hide_layer();
                show_hide_scene();
            }
        }

        private void set_visible(bool value)
        {
            if(_visible != value)
            {
                _visible = value;
                root().SetVisible(value);

                // Needed because mark_dirty and OnRebuild both skip their work while hidden.
                if(_visible && _sortInvalid)
                {
                    UIRebuilder.MarkDirtyForRebuild(this);
                }
            }
        }

        private void show_hide_scene()
        {
            // Returns before touching camera or groups until CanvasManager is initialised.
            if(!CanvasManager.inited)
            {
                return;
            }

            var n = _culls.Count;
            // Checks from the highest depth down; the first entry whose panel currently hides the
            // scene turns the scene off.
            for(var i = n - 1 ; i >= 0; i--)
            {
                var cull = _culls[i];
                if(cull.hideScene)
                {
                    set_scene_active(false);
                    return;
                }
            }

            set_scene_active(true);
        }

        /// <summary>
        /// Each target is toggled only if it is present.
        /// </summary>
        private static void set_scene_active(bool val)
        {
            var scene = SceneCenter.mainCamera;
            if(scene)
            {
                scene.enabled = val;
            }

            if(SceneCenter.shadowProjector)
            {
                GameObjectUtils.SetActive(SceneCenter.shadowProjector.gameObject, val);
            }

            if(CanvasManager.sceneGroup != null)
            {
                CanvasManager.sceneGroup.enabled = val;
            }
        }

        /// <summary>
        /// Walking from the top, every entry down to and including the first one that hides below
        /// gets its layer enabled and its mediator visible; entries below it are not touched here.
        /// With no such entry UpdateLayer receives null.
        /// </summary>
        private void hide_layer()
        {
            var n = _culls.Count;
            for(var i = n - 1 ; i >= 0; i--)
            {
                var cull = _culls[i];
                cull.layer.enabled = true;
                cull.mediator.visible = true;
                if(cull.hideBelow)
                {
                    CanvasManager.UpdateLayer(cull.layer);
                    return;
                }
            }

            CanvasManager.UpdateLayer(null);
        }

        private void sort_mediator()
        {
            _culls.Clear();
            _culls.AddRange(_pending);
            _culls.Sort(s_compare);
        }
    }
}
