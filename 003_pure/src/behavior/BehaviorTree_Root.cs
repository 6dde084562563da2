/*
 * Root of a behavior tree that updates all of its children on each tick and hands out per-run work
 * data. A BtWorkData has one context slot per node, with the count taken once from the tree.
 * Returned BtWorkData objects go onto a locked stack for reuse. The root's own update delegates to
 * UpdateAsRoot, which other trees can call to get the same all-children behavior.
 */
using System;
using System.Collections.Generic;
using pure.database.tree;
using pure.utils;
using pure.utils.debug;


namespace pure.behavior
{
    public abstract class BehaviorTree_Root<T1, T2> : BehaviorTree<T1, T2>, IBehaviorTreeRoot
        where T1 : class, IBehaviorInput
        where T2 : class, IBehaviorOutput
    {
        /// <summary>
        /// -1 means the nodes have not been counted yet.
        /// </summary>
        private int _countAll = -1;

        private readonly Stack<BtWorkData> _stack = new Stack<BtWorkData>();

        //这个函数是为双亲树服务的 如果没有双亲树 则不需要这个函数
        public static BehaviorStatus UpdateAsRoot(BehaviorTree<T1, T2> node, T1 input, T2 output)
        {
            // Each enabled child whose status is neither FAILURE nor COMPLETE is updated on the
            // same tick. The result is Running if any child runs, and Success if any child
            // succeeded or was already COMPLETE. Otherwise it is Failure, which includes the case
            // where no child is enabled. Example: three idle children returning Failure, Success,
            // Failure give Success; if the third returns Running instead, the result is Running.
            var runing = false;
            var normal = true;
            for (var i = 0; i < node.numChildren; i++)
            {
                var child = node.GetChildAt(i);
                if (!child.enabled) continue;

                var childStatus = child.GetStatus(input);

                //如果已知状态是失败 后看相同节点 则跳过
                if (childStatus == CompStatus.FAILURE)
                    continue;

                //如果已知状态是完成 则跳过
                if (childStatus == CompStatus.COMPLETE)
                {
                    normal = false;
                    continue;
                }

                //未知状态 进行运转
                var status = child.Update(input, output);

                switch (status)
                {
                    case BehaviorStatus.Success:
                        child.Stop(input, output);
                        normal = false;
                        break;
                    case BehaviorStatus.Running:
                        runing = true;
                        normal = false;
                        break;
                    case BehaviorStatus.Failure:
                        child.Stop(input, output);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            if (runing)
                return BehaviorStatus.Running;

            return normal ? BehaviorStatus.Failure : BehaviorStatus.Success;
        }

        private void ensure_count_all()
        {
            if (_countAll != -1)
                return;
            _countAll = 0;
            try
            {
                // Counts every node visited by Foreach; this count sets the length of each
                // BtWorkData.
                Foreach(_ => _countAll++, true);
            }
            catch (Exception e)
            {
                GlobalLogger.Error($"tree enusource coun fail : {treeSourceKey} \n{e}");
                throw;
            }
        }

        public BtWorkData GetWorkData()
        {
            ensure_count_all();
            lock (_stack)
            {
                // Reuses a pooled object when one exists; a new one starts with one empty slot per
                // node.
                return _stack.Count == 0 ? new BtWorkData(_countAll) : _stack.Pop();
            }
        }

        public void BackWorkData(BtWorkData ele)
        {
            ensure_count_all();
            if (ele == null)
                return;
            // Work data whose length differs from this tree's node count is rejected instead of
            // pooled.
            if (ele.Count != _countAll)
                throw new Exception($"Queue.length {ele.Count} not match the tree's cound all {_countAll}");
            lock (_stack)
            {
                // Only the most recently pushed entry is compared, which catches an object
                // released twice in a row.
                if (_stack.Count > 0 && _stack.Peek() == ele)
                {
                    GlobalLogger.Error("Internal error. Trying to destroy object that is already released to pool.");
                    return;
                }
                ele.Reset();
                _stack.Push(ele);
            }
        }

        protected sealed override void OnStart(T1 input, T2 output)
        {
            var context = GetContext<DefaultContext>(input);
            context.status = CompStatus.RUNING;
        }

        protected sealed override BehaviorStatus OnUpdate(T1 input, T2 output)
        {
            return UpdateAsRoot(this, input, output);
        }
    }
}
