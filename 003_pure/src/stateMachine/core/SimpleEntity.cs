/*
 * Entity driven by one state machine plus an ordered queue of states that are fed to it one at a
 * time. Tick only updates the machine. ProcessNext moves through the queue by index; once it runs
 * past the end, it rewinds the index and changes to the null state. Disposal clears the queue and
 * disposes the machine.
 */
using pure.stateMachine.core;
using pure.ticker;
using System;
using System.Collections.Generic;


namespace pure.stateMachine.core
{
    public abstract class SimpleEntity : Entity, ISimpleEntity
    {
        private List<IState> _states;

        private int _stateIndex;

        /// <summary>
        /// True when there is no machine, no current state, or the current state is the
        /// NothingState placeholder.
        /// </summary>
        public bool finished => currentState == null || currentState is NothingState;

        public IState currentState => machine == null ? null : machine.currenState;

        public StateMachine machine { get; private set; }

        protected SimpleEntity()
        {
            machine = new StateMachine(this);
            _states = new List<IState>();

        }

        public override void Tick(double now)
        {
            machine?.UpdateNow(now);
        }

        public void ChangeState(IState state = null)
        {
            machine?.ChangeState(state);
        }


        public void ChangeGloableState(IState state)
        {
            machine?.ChangeGlobalState(state);
        }

        /// <summary>
        /// Inserting at the front shifts every queued entry by one while the index stays where it
        /// is. For example, with [A,B] and index 1, inserting X gives [X,A,B], and the next
        /// ProcessNext enters A.
        /// </summary>
        public void AppendState(IState state, bool ahead = false)
        {
            if (ahead)
                _states.Insert(0, state);
            else
                _states.Add(state);
        }

        public void AppendState(IState[] states)
        {
            _states.AddRange(states);
        }

        /// <summary>
        /// Replaces the queue and rewinds it, so the next ProcessNext starts from the first new
        /// state.
        /// </summary>
        public void SetStates(IState[] states)
        {
            _states.Clear();
            _states.AddRange(states);
            _stateIndex = 0;
        }

        public void ClearStateList()
        {
            _states.Clear();
            _stateIndex = 0;
        }

        /// <summary>
        /// Example: with [A,B] and index 0, successive calls enter A, then B, then the null state
        /// (resetting the index to 0), then A again.
        /// </summary>
        public void ProcessNext()
        {
            if (machine == null) return;
            if (_stateIndex < _states.Count)
            {
                var state = _states[_stateIndex++];
                ChangeState(state);
                return;
            }

            _stateIndex = 0;
            ChangeState();
        }

        private void DisposeSelf()
        {
            ClearStateList();
            if (machine != null)
            {
                machine.Dispose();
                machine = null;
            }

            machine = null;
        }

        #region Dispose

        protected override void DoDispose(bool disposing)
        {
            if (disposing) DisposeSelf();
            base.DoDispose(disposing);
        }

        #endregion
    }
}
