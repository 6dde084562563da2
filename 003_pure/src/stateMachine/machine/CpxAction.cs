/*
 * Defines the action nodes of the state machine. Each action tree is read once from bytes and then
 * shared, and all per-run state lives in input.workData under each node's hierarchyId. ReadByte
 * numbers nodes in pre-order through the shared tree_size counter, lets CpxMachineFactory fill
 * each node's fields, then reads its children recursively. At run time Update starts a node whose
 * status is idle and then runs it, while Reset and Stop walk the subtree parent first.
 * CpxActionAttribute tags action classes with a name and a ScriptUsage.
 */
using System;
using System.Collections.Generic;
using pure.assetdb;
using pure.behavior;
using pure.database;
using pure.database.tree;
using pure.refactor.serialize;
using pure.utils.debug;
using pure.utils.memory;

namespace pure.stateMachine.machine
{
    [AttributeUsage(AttributeTargets.Class)]
    public class CpxActionAttribute : Attribute
    {
        public readonly string actionName;
        public readonly ScriptUsage usage;

        public CpxActionAttribute(string name) : this(name, ScriptUsage.Both)
        {
        }

        public CpxActionAttribute(string name, ScriptUsage u)
        {
            actionName = name;
            usage = u;
        }
    }

    public abstract class CpxAction : CpxCore
    {
        /// <summary>
        /// Raised into output.priority while this action reports Running, so the output keeps the
        /// highest priority among the running actions updated with it.
        /// </summary>
        public int priority;

        protected CpxAction[] children { get; private set; } = ZeroBuffer<CpxAction>.Buffer;

        public int hierarchyId { get; private set; }
        public int indent { get; private set; }

        /// <summary>
        /// Guards against a null children array, although read_children always sets at least the
        /// empty buffer.
        /// </summary>
        public int numChildren
        {
            get
            {
                if (children == null)
                {
                    return 0;
                }

                return children.Length;
            }
        }

        protected abstract void OnStart(CpxInput input, CpxOutput output);

        protected abstract BehaviorStatus OnUpdate(CpxInput input, CpxOutput output);

        #region Public 

        public CpxAction GetChildAt(int index)
        {
            if (index < 0 || index >= numChildren)
            {
                return null;
            }

            return children[index];
        }

        /// <summary>
        /// OnStart runs only when workData reports this node as IDLE for this input, so the first
        /// Update of a run starts the node and later Updates only call OnUpdate. For example,
        /// priorities 2 and 5 both Running leave output.priority at 5 when it started at or below
        /// 5.
        /// </summary>
        public BehaviorStatus Update(CpxInput input, CpxOutput output)
        {
            if (GetStatus(input) == CompStatus.IDLE)
                OnStart(input, output);
            var ret = OnUpdate(input, output);

            if (ret == BehaviorStatus.Running)
            {
                output.priority = Math.Max(output.priority, priority);
            }

            return ret;
        }

        /// <summary>
        /// Resets this node's work data first, then each child's, so the whole subtree goes back to
        /// its start state.
        /// </summary>
        public void Reset(CpxInput input, CpxOutput output)
        {
            input.workData.Reset(hierarchyId);
            for (int i = 0; i < numChildren; i++)
            {
                var child = GetChildAt(i);
                child.Reset(input, output);
            }
        }

        /// <summary>
        /// OnStop runs before this node's work data is stopped, so an override can still read its
        /// status and context. Children stop after their parent.
        /// </summary>
        public void Stop(CpxInput input, CpxOutput output)
        {
            OnStop(input, output);
            input.workData.Stop(hierarchyId);
            for (int i = 0; i < numChildren; i++)
            {
                var child = GetChildAt(i);
                child.Stop(input, output);
            }
        }

        protected virtual void OnStop(CpxInput input, CpxOutput output)
        {
        }


        public CompStatus GetStatus(CpxInput input)
        {
            return input.workData.GetStatus(hierarchyId);
        }

        public TC GetContext<TC>(CpxInput input) where TC : RpxContext, IBTContext, new()
        {
            return input.workData.GetContext<TC>(hierarchyId);
        }

        /// <summary>
        /// WAIT and RUNING both count as Running. IDLE has no behaviour status and throws.
        /// </summary>
        protected static BehaviorStatus Translate(CompStatus status)
        {
            switch (status)
            {
                case CompStatus.IDLE:
                    throw new Exception("No behavior status for CompStatus::Idel");
                case CompStatus.WAIT:
                case CompStatus.RUNING:
                    return BehaviorStatus.Running;
                case CompStatus.COMPLETE:
                    return BehaviorStatus.Success;
                case CompStatus.FAILURE:
                    return BehaviorStatus.Failure;
                default:
                    throw new ArgumentOutOfRangeException(nameof(status), status, null);
            }
        }

        #endregion

        #region internal


        protected virtual void OnRead()
        {
        }

        /// <summary>
        /// Children come as a count followed by one sub-reader per child, and each sub-reader's
        /// first int is the action type code. A code the factory can't build is logged and skipped,
        /// and its null slot is compacted away below. For example, count 3 with the middle child
        /// lost gives a two-element array. A skipped child takes no hierarchyId.
        /// </summary>
        private void read_children(CpxState state, IByteReader bytes, IList<string> stringPool, string file, ref int treesize,
            int depth)
        {
            // Set first so that a node with no bytes left, or with a count of zero or less, ends
            // with the empty buffer.
            children = ZeroBuffer<CpxAction>.Buffer;

            if (bytes.byteAvailable <= 0)
                return;

            var count = bytes.ReadInt();
            if (count <= 0)
                return;

            children = new CpxAction[count];

            bool lost = false;
            // Children sit one level deeper, and this depth becomes their indent.
            depth++;
            for (int i = 0; i < count; i++)
            {
                var r = bytes.ReadChild();
                int code = r.ReadInt();
                CpxAction action = CpxMachineFactory.GetAction(code);
                if (action == null)
                {
                    GlobalLogger.Error($"{srcFile}. [{state.stateName}] action [{treesize}] lost {CpxMachineFactory.GetName(code)}");
                    lost = true;
                    continue;
                }

                action.ReadByte(state, code, r, stringPool, file, ref treesize, depth);
                children[i] = action;
            }

            if (!lost)
                return;

            using var temp = new RecycleListVO<CpxAction>();

            var list = temp.list;
            foreach (var g in children)
            {
                if (g != null)
                    list.Add(g);
            }

            children = list.ToArray();
        }

        /// <summary>
        /// tree_size is shared across the whole tree. Each node takes its current value as
        /// hierarchyId before its children are read, so ids follow pre-order: root 0, its first
        /// child 1, that child's child 2, the root's second child 3. OnRead runs last, once the
        /// children exist.
        /// </summary>
        internal void ReadByte(CpxState state, int code, IByteReader bytes, IList<string> stringPool, string file,
            ref int tree_size, int depth)
        {
            srcFile = file;
            indent = depth;
            uuid = bytes.ReadLong();
            hierarchyId = tree_size++;
            CpxMachineFactory.Read(this, code, bytes, stringPool);
            
            read_children(state, bytes, stringPool, file, ref tree_size, depth);
            OnRead();
        }

        #endregion
    }
}
