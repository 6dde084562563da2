using System.Collections.Generic;
using game.ai.entity;
using game.ai.scenetree;
using game.mono.ai;
using UnityEngine;

namespace game.mono.mono
{
    /// <summary>
    /// A plot of the scene, found by plotId while enabled: its scene tree is played on an entity,
    /// and the plot panel may let the player step it on (canProcess) or finish it at once
    /// (canQuick).
    /// </summary>
    public abstract class Plot_Dll : MonoBehaviour
    {
        private static readonly List<Plot_Dll> s_plots = new List<Plot_Dll>();

        public int plotId;
        public bool canQuick = true;
        public bool canProcess = true;
        public SceneActData_Dll action;

        private Aux_SceneTreeRunner _runner;

        public static bool TryGet(int id, out Plot_Dll plot)
        {
            foreach (var p in s_plots)
            {
                if (p.plotId == id)
                {
                    plot = p;
                    return true;
                }
            }

            plot = null;
            return false;
        }

        /// <summary>
        /// Starts the plot's tree on host; a run of this plot still going is dropped first.
        /// </summary>
        public void Play(IModelEntity host)
        {
            Stop();
            var root = action ? action.GetControl() : null;
            if (host == null || root == null) return;
            _runner = new Aux_SceneTreeRunner(root);
            _runner.SetPlot(this);
            host.Attach(_runner);
        }

        /// <summary>
        /// True once the last run has finished, or when none was started.
        /// </summary>
        public bool Done()
        {
            return _runner == null || _runner.Done;
        }

        public void Stop()
        {
            if (_runner != null && !_runner.Done && _runner.entity != null)
                _runner.entity.Detach(_runner);
            _runner = null;
        }

        private static bool try_running(int id, out Aux_SceneTreeRunner runner)
        {
            runner = TryGet(id, out var plot) && !plot.Done() ? plot._runner : null;
            return runner != null;
        }

        /// <summary>
        /// Finishes the running plot of the id at once; false when it is not running.
        /// </summary>
        public static bool QuickComplete(int id)
        {
            if (!try_running(id, out var runner)) return false;
            runner.QuickComplete();
            return true;
        }

        /// <summary>
        /// Steps the running plot of the id on; false when it is not running.
        /// </summary>
        public static bool ProcessNext(int id)
        {
            if (!try_running(id, out var runner)) return false;
            runner.ProcessNext();
            return true;
        }

        protected void OnEnable()
        {
            if (!s_plots.Contains(this)) s_plots.Add(this);
        }

        protected void OnDisable()
        {
            s_plots.Remove(this);
        }
    }
}
