/*
 * Queues plot and callback pairs and plays them one at a time on the entity given to SetEntity,
 * moved on by Tick. A running plot holds back the queue until it is Done; then its callback gets
 * onComplete and is disposed. Exit disposes every held callback without calling onComplete.
 */
using System.Collections.Generic;
using pure.lua;
using pure.stateMachine;
using UnityEngine;

namespace game.mono.mono
{
    /// <summary>
    /// Plays the plots asked of an entity one after another; each callback hears when its plot is
    /// done, or at once when the plot cannot play.
    /// </summary>
    public class PlotCollection : IAuxiliary, IAuxInternalTick
    {
        private readonly Queue<(Plot_Dll plot, ILuaActionCallBack call)> _queue = new();
        private Plot_Dll _current;
        private ILuaActionCallBack _call;
        private game.ai.entity.IModelEntity _entity;

        /// <summary>
        /// The playing plot counts too, so two queued plus one playing gives 3.
        /// </summary>
        public int count => _queue.Count + (_current ? 1 : 0);

        public void Enqueu(Plot_Dll plot, ILuaActionCallBack call)
        {
            _queue.Enqueue((plot, call));
        }

        public void SetEntity(IEntity entity)
        {
            // An entity that is not an IModelEntity leaves _entity null, so Tick starts nothing
            // and the queue waits.
            _entity = entity as game.ai.entity.IModelEntity;
        }

        public void Enter()
        {
        }

        public void Exit()
        {
            _call?.Dispose();
            _call = null;
            _current = null;
            while (_queue.Count > 0)
            {
                _queue.Dequeue().call?.Dispose();
            }
        }

        public void Tick(double now)
        {
            if (_current != null)
            {
                if (_current && !_current.Done())
                {
                    return;
                }
                // The fields are cleared before the callback runs, so the finished plot is no
                // longer held as current while onComplete runs.
                _current = null;
                var call = _call;
                _call = null;
                if (call != null)
                {
                    call.onComplete();
                    call.Dispose();
                }
            }
            while (_queue.Count > 0 && _entity != null)
            {
                var (plot, c) = _queue.Dequeue();
                // A null or destroyed plot is not played, and its callback completes at once.
                if (plot)
                {
                    plot.Play(_entity);
                }
                // A plot that is Done right after Play, because it has no tree or no host,
                // completes in the same pass, so one Tick can get through several plots.
                if (plot && !plot.Done())
                {
                    _current = plot;
                    _call = c;
                    return;
                }
                if (c != null)
                {
                    c.onComplete();
                    c.Dispose();
                }
            }
        }
    }
}
