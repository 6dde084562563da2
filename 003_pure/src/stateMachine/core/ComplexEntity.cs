/*
 * Gives an entity a layered state-machine controller plus a list of attached auxiliaries, and
 * drives both on each tick. The constructor creates the controller bound to this entity and takes
 * a time object from the game ticker. Tick advances the controller, then ticks the auxiliaries
 * that opt in, then disposes the entity if it was marked. Attach and the detach methods pair list
 * changes with Enter and Exit on the auxiliary, so Enter runs only when the list accepts the item
 * and Exit runs only when the list removes it. Disposal exits the controller, then exits the
 * auxiliaries from last to first, and then releases the list.
 */
using pure.stateMachine.core;
using pure.stateMachine.machine;
using pure.ticker;
using pure.utils.memory;
using pure.utils.mathTools;
using System;
using System.Collections.Generic;


namespace pure.stateMachine.core
{
    public abstract class ComplexEntity : Entity, IComplexEntity
    {
        public bool serverControl { get; set; }

        public TimeVo time { get; set; }

        public RpxController runtimeController { get; private set; }

        public int countAttaches => _auxiliaries == null ? 0 : _auxiliaries.size;

        private AuxiliaryQueue _auxiliaries = new AuxiliaryQueue();


        /// <summary>
        /// Update list whose pass ticks only the auxiliaries that implement IAuxInternalTick. Other
        /// entries stay attached but are never ticked here.
        /// </summary>
        class AuxiliaryQueue : UpdateList<IAuxiliary, double>
        {
            protected override void OnExecute(IList<IAuxiliary> queue, double now)
            {
                // The count is read once, before the loop starts.
                for (int i = 0, c = queue.Count; i < c; i++)
                {
                    // Stops walking the list once it is disposed or being cleared partway through
                    // a pass.
                    if (disposed || clearing) break;
                    if (queue[i] == null) continue;
                    if (queue[i] is IAuxInternalTick action) action.Tick(now);
                }
            }
        }


        protected ComplexEntity()
        {
            runtimeController = new RpxController();
            runtimeController.Set(this, null, null);
            time = GameTicker.GetTime();
        }


        public override void Tick(double now)
        {
            // Disposal is checked again after the controller update in case that update disposed
            // the entity. A dispose requested through MarkWillDispose runs only at the end of a
            // full tick.
            if (isDisposed) return;
            UpdateController(now);
            if (isDisposed) return;
            UpdateAuxiliary(now);
            if (willDispose) Dispose();
        }

        protected void UpdateController(double now)
        {
            if (isDisposed) return;
            if (runtimeController == null) return;
            runtimeController.UpdateNow(now);
        }

        /// <summary>
        /// If Add returns false, the auxiliary is returned without SetEntity or Enter being called.
        /// On a disposed entity the method returns default and does not touch the auxiliary.
        /// </summary>
        public T Attach<T>(T aux) where T : IAuxiliary
        {
            if (isDisposed) return default;

            if (_auxiliaries.Add(aux))
            {
                aux.SetEntity(this);
                aux.Enter();
            }

            return aux;
        }

        /// <summary>
        /// Exit is called only when Remove reports that it removed the item. The auxiliary is
        /// returned in either case, or default once the entity is disposed.
        /// </summary>
        public virtual T Detach<T>(T aux) where T : IAuxiliary
        {
            if (isDisposed) return default;

            if (_auxiliaries.Remove(aux))
            {
                aux.Exit();
            }
            return aux;
        }


        /// <summary>
        /// Walks from the end so that removing by index does not shift entries not yet visited.
        /// Each match is exited before it is removed.
        /// </summary>
        public void DetachAll<T>() where T : IAuxiliary
        {
            if (isDisposed) return;

            var cur = _auxiliaries.size;
            while (--cur >= 0)
            {
                if (_auxiliaries[cur] is T)
                {
                    _auxiliaries[cur].Exit();
                    _auxiliaries.Remove(cur);
                }
            }
        }


        /// <summary>
        /// Removes by position and exits the removed element. A null result from Remove counts as
        /// nothing removed and returns false.
        /// </summary>
        public bool Detach(int at)
        {
            if (isDisposed) return false;
            var element = _auxiliaries.Remove(at);
            if (element != null)
            {
                element.Exit();
                return true;
            }
            return false;
        }


        public IAuxiliary Detach(IAuxiliary aux)
        {
            return Detach<IAuxiliary>(aux);
        }


        /// <summary>
        /// Returns the first attachment in list order that is of type T. Returns default when none
        /// matches or the entity is disposed.
        /// </summary>
        public T GetAttach<T>()
        {
            if (isDisposed) return default;
            for (var i = 0; i < _auxiliaries.size; i++)
            {
                if (_auxiliaries[i] is T v) return v;
            }

            return default;
        }


        /// <summary>
        /// Fills a temporary list through the IList overload and copies it into a new array. The
        /// temporary list is disposed when the using scope ends.
        /// </summary>
        public T[] GetAttachs<T>()
        {
            if (isDisposed) return new T[0];

            using var list = new RecycleListVO<T>();
            var r = list.list;
            GetAttachs(r);
            return r.ToArray();
        }


        /// <summary>
        /// Counts the attachments of type T by a linear scan. Returns 0 after disposal.
        /// </summary>
        public int GetAttackCount<T>()
        {
            if (isDisposed) return 0;
            var ret = 0;
            for (var i = 0; i < _auxiliaries.size; i++)
            {
                if (_auxiliaries[i] is T) ret++;
            }

            return ret;
        }

        protected void UpdateAuxiliary(double now)
        {
            if (isDisposed) return;
            _auxiliaries.Execute(now);
        }


        public void GetAttachs<T>(IList<T> to)
        {
            if (isDisposed) return;
            for (var i = 0; i < _auxiliaries.size; i++)
                if (_auxiliaries[i] is T val)
                    to.Add(val);
        }

        /// <summary>
        /// Unlike the other accessors, this does not check isDisposed. After disposal _auxiliaries
        /// is null, so the call returns null.
        /// </summary>
        public IAuxiliary GetAttachAt(int at)
        {
            return _auxiliaries?[at];
        }

        public void AddListener(int ly, Action<string, string> act)
        {
            if (isDisposed) return;
            runtimeController.AddListener(ly, act);
        }

        public void RemoveListener(int ly, Action<string, string> act)
        {
            if (isDisposed) return;
            runtimeController.RemoveListener(ly, act);
        }

        /// <summary>
        /// Does nothing if the controller is gone or has no machine at that layer.
        /// </summary>
        public void ChangeState(string stateName, int layer, object arg)
        {
            if (isDisposed) return;
            runtimeController?.GetMachineAt(layer)?.ChangeState(stateName, arg);
        }

        #region Dispose

        /// <summary>
        /// Exits the controller first, then exits each auxiliary from last to first without
        /// removing it, then disposes the list. Both fields are set to null so later code sees them
        /// as gone.
        /// </summary>
        private void dispose_self()
        {
            if (runtimeController != null)
            {
                runtimeController.Exit();
                runtimeController = null;
            }

            if (_auxiliaries != null)
            {
                
                for (var i = _auxiliaries.size - 1; i >= 0; i--)
                {
                    _auxiliaries[i]?.Exit();
                }
                _auxiliaries.Dispose();
                _auxiliaries = null;
            }
        }

        protected override void DoDispose(bool disposing)
        {
            if (disposing) dispose_self();
            base.DoDispose(disposing);
        }

        #endregion
    }
}
