/*
 * Runtime instance of one state-machine layer, built from a configuration machine and pooled
 * through RpxPool. Enter resets the bookkeeping, enters the any-state and switches to the
 * configured enter state. UpdateNow clears the bookkeeping and updates the current state, whose
 * transitions call back into ChangeState. ChangeState can refuse a target whose forecast priority
 * is below the running state's priority and remember it for a later null change. change_state
 * swaps states, hands the old runtime state back to its source and notifies listeners. More than
 * ten swaps between clears throws an exception that lists the chain.
 */
using System;
using System.Collections.Generic;
using System.Text;
using pure.database.kv;
using pure.database.tree;
using pure.stateMachine.core;
using pure.utils.events;
using pure.utils.memory;
using pure.utils.task;

namespace pure.stateMachine.machine
{
    public sealed class RpxMachine : RpxCore
    {
        public CpxMachine sourceMachine { get; private set; }

        internal RpxState currentState { get; private set; }

        internal RpxState_Any anyState { get; private set; }

        /// <summary>
        /// Source states entered since the last clear, in order. Used both to stop runaway chains
        /// of changes and to report them.
        /// </summary>
        private List<CpxState> _recruisiveState = new List<CpxState>();

        /// <summary>
        /// uuids of targets refused by priority since the last real state change.
        /// </summary>
        private HashSet<long> _blockedStates = new HashSet<long>();

        /// <summary>
        /// uuids of transitions that requested a change since the last clear, including ones that
        /// were then blocked by priority.
        /// </summary>
        private HashSet<long> _transitionInLastFrame = new HashSet<long>();

        private SimpleEvent<string, string> _events;

        /// <summary>
        /// The most recent target refused by priority. The next null ChangeState uses it up.
        /// </summary>
        private CpxState _blockState;

        private int _recruisiveCount;

        internal int layer;

        public RpxMachine()
        {
            _events = new SimpleEvent<string, string>();
        }

        /// <summary>
        /// Takes an instance from the pool and binds it to source. Callers such as RpxState_Machine
        /// then call Set and Enter.
        /// </summary>
        internal static RpxMachine Get(CpxMachine source)
        {
            var rtx = RpxPool<RpxMachine>.Get();
            rtx.SetSource(source);

            return rtx;
        }

        private void SetSource(CpxMachine cpx)
        {
            sourceMachine = cpx;
            anyState = cpx.anyState.GetRuntime() as RpxState_Any;
            currentState = null;
        }

        public void GetTransitionInLastFrame(List<long> to)
        {
            to.AddRange(_transitionInLastFrame);
        }

        private void clear_recruisive()
        {
            _recruisiveCount = 0;
            _recruisiveState.Clear();
            _transitionInLastFrame.Clear();
        }

        private int update_recruisive(RpxState state)
        {
            _recruisiveCount++;
            _recruisiveState.Add(state.source);
            return _recruisiveCount;
        }

        public void GetRecruisiveStates(ICollection<long> to)
        {
            for (var i = 0; i < _recruisiveState.Count; i++) to.Add(_recruisiveState[i].uuid);
        }

        public void GetBlockStates(ICollection<long> to)
        {
            foreach (var id in _blockedStates) to.Add(id);
        }

        /// <summary>
        /// Static, so a single buffer is reused by every machine instance.
        /// </summary>
        private static StringBuilder error = new StringBuilder();

        /// <summary>
        /// Lists the recorded states newest first, numbered by their position in the chain.
        /// </summary>
        private string get_recruite_info(RpxState state, bool clearInfo)
        {
            error.Length = 0;
            error.AppendFormat("[{0}] Machine:recrusive {1}:\r\ncurrentStatue={2}\r\nnextState={3}",
                entity, entity.name, currentState, state);
            for (var i = _recruisiveState.Count - 1; i >= 0; i--)
                error.AppendFormat("{0}: {1}\r\n", i, _recruisiveState[i].stateName);
            if (clearInfo) clear_recruisive();
            return error.ToString();
        }

        /// <summary>
        /// The any-state is set and entered before the first change, since a null target falls back
        /// on anyState.Think.
        /// </summary>
        public override void Enter()
        {
            clear_recruisive();
            anyState.Set(entity, this, controller);
            anyState.Enter();
            ChangeState(sourceMachine.enterState);
        }

        /// <summary>
        /// Refuses a transition-driven change back to the state already running unless that
        /// transition allows self-transfer. Changes made without a transition are never
        /// self-blocked.
        /// </summary>
        private static bool self_block(CpxState to, CpxTransition trans, RpxState state)
        {
            if (trans == null || trans.canTransferToSelf) return false;

            if (state == null) return false;

            return state.source == to;
        }


        internal bool ChangeState(CpxState state, CpxTransition trans = null)
        {
            if (trans != null)
            {
                if (self_block(state, trans, currentState)) return false;

                // Recorded before the priority check, so blocked transitions still appear in the
                // last-frame set.
                _transitionInLastFrame.Add(trans.uuid);
            }

            // A null target is resolved in this order: the remembered blocked state, then the
            // first any-state transition that validates at the entity's current time, then the
            // machine's default state. No priority check applies on this path.
            if (state == null)
            {
                state = _blockState;
                _blockState = null;
                var time = entity.time.time;
                state = state ?? anyState.Think(time);
                state = state ?? sourceMachine.defaultState;
                change_state(state.GetRuntime(), null);
                return true;
            }

            // Blocks only a different target whose forecast priority is strictly lower than the
            // running priority. For example, running priority 5 blocks a target forecasting 3 but
            // lets 5 or higher through. Forced transitions skip this check.
            var block = currentState != null
                        && currentState != null
                        && currentState.source != state
                        && currentState.priority > state.forcastPriority;
            if (trans != null && trans.force) block = false;

            if (block)
            {
                _blockState = state;
                _blockedStates.Add(state.uuid);
                return false;
            }

            _blockState = null;
            change_state(state.GetRuntime(), null);
            return true;
        }

        /// <summary>
        /// Switches directly by name, with no self-block, priority check or blocked-state memory,
        /// and passes data through the blackboard. An unknown name is ignored.
        /// </summary>
        public void ChangeState(string stateName, object data)
        {
            var target = sourceMachine.GetStateByName(stateName);
            if (target == null) return;
            change_state(target.GetRuntime(), data);
        }

        /// <summary>
        /// Order matters. The chain counter is bumped first, the old state exits before the new one
        /// enters, and temp data goes on the blackboard before Enter so the new state can read it.
        /// </summary>
        private void change_state(RpxState state, object temp)
        {
            // The eleventh swap without an intervening clear throws, and building the message also
            // resets the counters. Enter and UpdateNow clear them, so the limit applies per call.
            if (update_recruisive(state) > 10)
                throw new Exception(get_recruite_info(state, true));

            _blockedStates.Clear();

            var prevs = currentState;
            var prev = prevs?.source;

            exit_current();

            currentState = state;
            if (currentState != null)
            {
                if (temp != null) controller.blackboard.Set(CpxState.TEMP_DATA, temp);

                currentState.Set(entity, this, controller);
                currentState.Enter();
            }

            // Uses the source captured before exit_current, because RpxState.Exit sets source to
            // null.
            prev?.BackPool(prevs);

            var prevName = prevs != null ? prevs.stateName : string.Empty;
            var currName = state != null ? state.stateName : string.Empty;
            _events.Invoke(prevName, currName);
        }

        private void exit_current()
        {
            if (currentState != null)
                currentState.Exit();
            currentState = null;
        }

        /// <summary>
        /// Clearing first means the chain counter and the last-frame transition set cover only this
        /// update.
        /// </summary>
        public override void UpdateNow(double now)
        {
            clear_recruisive();

            if (currentState != null)
                currentState.UpdateNow(now);
        }

        /// <summary>
        /// Descends through nested machine states to the innermost running state.
        /// </summary>
        public RpxState GetRunningState()
        {
            if (!(currentState is RpxState_Machine m)) return currentState;
            return m.childMachine.GetRunningState();
        }


        internal void AddListener(Action<string, string> act)
        {
            _events.AddListener(act);
        }


        internal void RemoveListener(Action<string, string> act)
        {
            _events.RemoveListener(act);
        }

        /// <summary>
        /// Tears down the bookkeeping and listeners, then the current state, the any-state and the
        /// base. It then returns itself to the pool, so the instance must not be used afterwards.
        /// </summary>
        public override void Exit()
        {
            _transitionInLastFrame.Clear();
            _blockedStates.Clear();
            _recruisiveState.Clear();
            _events.RemoveAllListeners();
            _blockState = null;
            exit_current();

            if (anyState != null)
            {
                anyState.Exit();
                anyState = null;
            }

            sourceMachine = null;
            _recruisiveCount = 0;
            base.Exit();

            RpxPool<RpxMachine>.Release(this);
        }
    }
}
