/*
 * Runtime state that runs a configured list of actions in sequence and can repeat the whole list a
 * set number of times. Enter binds the shared input to the entity, controller and machine and runs
 * a first update at once. It then checks enter transitions, or end transitions if the actions
 * already completed. Each UpdateNow advances the actions and checks run transitions while they are
 * still going. On completion it checks end transitions or asks the machine for a null change. Exit
 * stops every action and returns the work data.
 */
using System.Collections.Generic;
using System.Text;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine.core;
using System.Collections;
using System;
using pure.utils.debug;

namespace pure.stateMachine.machine
{
    public sealed class RpxState_Action : RpxState
    {
        /// <summary>
        /// Reused across enters. The input carries the time and bindings; the output collects the
        /// priority the actions write during each update.
        /// </summary>
        private readonly CpxInput _input = new CpxInput();
        private readonly CpxOutput _output = new CpxOutput();

        private int _currentIndex;

        private int _currLoop;

        private int _maxLoop;

        private CompStatus _status;


        /// <summary>
        /// A completed state drops to -10000000, so a waiting target with a higher forecast passes
        /// the machine's block check. Otherwise the priority comes from the actions' output, or
        /// from the configured priority when useStatePriority is set.
        /// </summary>
        internal override int priority
        {
            get
            {
                if (_status == CompStatus.COMPLETE)
                    return -10000000;
                if (!(source is CpxState_Action action)) return -10000;
                if (!action.useStatePriority) return _output.priority;
                return action.priority;
            }
        }

        public override void Enter()
        {
            if (!(source is CpxState_Action action)) 
                throw new Exception(string.Format("{0} is not cpx_state action", source));

            _currLoop = 0;
            _currentIndex = 0;
            // Zero loops means no limit. For example, loops 3 completes after the third full pass.
            _maxLoop = action.loops == 0 ? int.MaxValue : action.loops;

            _input.workData = action.GetWorkData();
            _input.entity = entity;
            _input.control = controller;
            _input.machine = machine;
            _input.state = this;


            var now = currentTime;
            _status = CompStatus.RUNING;
            update_actions(now, ref _status);

            // Enter transitions are tried first. End transitions are tried only if none fired and
            // the first update already completed.
            if (!UpdateTransition(now, CpxTransition.CheckMode.Enter) && _status == CompStatus.COMPLETE)
                UpdateTransition(now, CpxTransition.CheckMode.End);
        }

        public override void UpdateNow(double now)
        {
            update_actions(now, ref _status);
            if (_status == CompStatus.WAIT || _status == CompStatus.RUNING)
            {
                if (UpdateTransition(now, CpxTransition.CheckMode.Run)) return;
            }

            // If no end transition fires, a null change lets the machine pick the blocked target,
            // an any-state target or the default state.
            if (_status == CompStatus.COMPLETE || _status == CompStatus.FAILURE)
                if (!UpdateTransition(now, CpxTransition.CheckMode.End))
                    machine.ChangeState(null);
        }

        /// <summary>
        /// Sequence that resumes at _currentIndex. A running child ends the pass. A failing child
        /// is stopped and its failure returned. A successful child is stopped and the index moves
        /// on. An empty list, or a source that is not an action state, reads as running, so such a
        /// state never completes by itself.
        /// </summary>
        private BehaviorStatus update_tree()
        {
            if (!(source is CpxState_Action action)) return BehaviorStatus.Running;

            var numChildren = action.actions.Length;
            if (numChildren == 0) return BehaviorStatus.Running;

            var children = action.actions;
            while (_currentIndex < numChildren)
            {
                var child = children[_currentIndex];
                var status = child.Update(_input, _output);

                switch (status)
                {
                    case BehaviorStatus.Running:
                        return status;
                    case BehaviorStatus.Failure:
                        child.Stop(_input, _output);
                        return status;
                    case BehaviorStatus.Success:
                        break;
                    default:
                        // Any status other than the three handled ones is an error.
                        throw new ArgumentOutOfRangeException();
                }

                child.Stop(_input, _output);
                _currentIndex++;
            }

            return BehaviorStatus.Success;
        }

        /// <summary>
        /// Rewinds the sequence and resets every action so the next pass starts fresh.
        /// </summary>
        private void reset_children()
        {
            if (source is CpxState_Action action)
            {
                for (var i = 0; i < action.actions.Length; i++)
                {
                    var node = action.actions[i];
                    node.Reset(_input, _output);
                }
                _currentIndex = 0;
            }
        }
 
        /// <summary>
        /// Runs passes back to back within one call while they finish at once, counting each
        /// finished pass toward _maxLoop; a failed pass is counted and restarted like a successful
        /// one. For example, with loops 2 and actions that all succeed at once, the first pass
        /// resets and the second completes. At most 22 passes run per call; hitting that guard
        /// leaves the status at running and logs an error.
        /// </summary>
        private void update_actions(double now, ref CompStatus st)
        {
            try
            {
                st = CompStatus.RUNING;
                _input.now = now;
                _output.priority = 0;

                var guard = 0;
                var executed = BehaviorStatus.Success;
                do
                {
                    executed = update_tree();
      
                    // If the entity binding is gone, the loop stops with the status still at
                    // running.
                    if (entity == null)
                    {
                        break;
                    }

                    if (executed == BehaviorStatus.Running)
                    {
                        st = CompStatus.RUNING;
                        break;
                    }

                    if (++_currLoop >= _maxLoop)
                    {
                        st = CompStatus.COMPLETE;
                        break;
                    }

                    reset_children();
                } while (++guard <= 21);

                if (guard > 21)
                {
                    st = CompStatus.RUNING;
                    GlobalLogger.Error($"{this}.move_next dead loops");
                }
            }
            catch (Exception e)
            {
                // The exception is logged and the status keeps whatever value it had when the
                // throw happened.
                GlobalLogger.Error($"updating {stateName}\r\n{e}");
            }
        }

        /// <summary>
        /// Stops every action at the current time before handing the work data back to the
        /// configuration state. It then drops the bindings so the reused input holds no references.
        /// </summary>
        private void release()
        {
            if (source is CpxState_Action action)
            {
                _input.now = currentTime;
                foreach (var child in action.actions)
                    child.Stop(_input, _output);

                action.BackWorkData(_input.workData);

                _input.workData = null;
                _input.machine = null;
                _input.entity = null;
                _input.state = null;
            }
        }

        public override void Exit()
        {
            // release must run before base.Exit, which clears source and would make the
            // action-state check fail.
            release();
            base.Exit();
        }

        public override string ToString()
        {
            if (source is CpxState_Action action) return action.stateName;
            return string.Empty;
        }

        /// <summary>
        /// Recurses through each action's children, pairing every action with its context from the
        /// work data by hierarchy id. Nothing is collected while no work data is bound, as after
        /// exit.
        /// </summary>
        private void collect_info(CpxAction a, ICollection<KeyValuePair<CpxAction, IBTContext>> collection)
        {
            var data = _input.workData;
            if (data == null) return;

            var ctx = data.RawGet(a.hierarchyId);
            collection.Add(new KeyValuePair<CpxAction, IBTContext>(a, ctx));

            for (var i = 0; i < a.numChildren; i++)
                collect_info(a.GetChildAt(i), collection);
        }

        public override void CollectProfileInfo(ICollection<KeyValuePair<CpxAction, IBTContext>> collection)
        {
            if (source is CpxState_Action action)
            {
                for (int i = 0; i < action.actions.Length; i++)
                    collect_info(action.actions[i], collection);
            }
        }

        /// <summary>
        /// Prints each action with its status, indenting one more level per depth of nesting.
        /// </summary>
        private void print_action(StringBuilder sb, CpxAction a, int indent)
        {
            var data = _input.workData;
            if (data == null) return;

            sb.AppendIndent(indent);
            sb.AppendFormat("{0} : {1}\r\n", a.GetType().Name, data.GetStatus(a.hierarchyId));

            for (var i = 0; i < a.numChildren; i++)
                print_action(sb, a.GetChildAt(i), indent + 1);
        }

        public override void PrintDebug(StringBuilder sb)
        {
            if (source is CpxState_Action action)
            {
                sb.AppendFormat("{0} : {1}\r\n", action.stateName, _status);
                foreach (var act in action.actions)
                {
                    print_action(sb, act, 1);
                }
            }
        }
    }
}
