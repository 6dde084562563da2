/*
 * Drives the children of a BulletAction as a behavior-tree runner. SetInput and SetTarget must
 * come before Enter, which reads the input's root and the attacker. Enter registers with
 * TreeFactory and runs the first pass. Tick reruns the pass with the current time until it stops
 * returning Running. Exit disposes the cloned input and output and unregisters.
 */
using game.ai.firefx;
using pure.behavior;
using pure.database.tree;
using pure.ticker;
using pure.utils.debug;

namespace game.ai.entity
{
    public class CaptureRunner : IBTRunner
    {
        private readonly BulletAction _node;
        private FireFxInput _input;
        private FireFxOutput _output;
        private IModelEntity _attacker, _currentTarget;
        public bool Done { get; private set; }
        public int runnerId { get; private set; }
        public int sourceId { get; private set; }
        public string sourceKey { get; private set; }
        
        public CaptureRunner(BulletAction src)
        {
            _node = src;
        }

        public CaptureRunner SetInput(FireFxInput input, FireFxOutput output)
        {
            _input = input.Clone();
            _output = output.Clone();
            // The clone uses the root's work data, so child status lookups use that shared store.
            _input.workData = input.root.GetWorkData();
            return this;
        }

        public CaptureRunner SetTarget(IModelEntity me, IModelEntity target)
        {
            _attacker = me;
            _currentTarget = target;
            return this;
        }

        public void Enter()
        {
            sourceId = _input.root.treeSourceId;
            sourceKey = _input.root.treeSourceKey;

            runnerId = _attacker.runtimeId;
            TreeFactory.StartWatch(this);
            _input.currentTarget = _currentTarget;
            if (update_tree(_node, _input, _output) != BehaviorStatus.Running) Done = true;
        }

        /// <summary>
        /// Runs the children in order and skips any that are already complete. Success moves to the
        /// next child, Failure or Running ends the pass with that status, and Success comes back
        /// only when every child succeeds.
        /// </summary>
        private static BehaviorStatus update_tree(BulletAction node, FireFxInput input, FireFxOutput output)
        {
            for (int i = 0, j = node.numChildren; i < j; i++)
            {
                var nodeChild = node.GetChildAt(i);
                // 避免执行结束的中的节点
                if (nodeChild.GetStatus(input) == CompStatus.COMPLETE)
                {
                    continue;
                }
                var status = nodeChild.Update(input, output);
                switch (status)
                {
                    case BehaviorStatus.Success:
                        break;
                    case BehaviorStatus.Failure:
                    case BehaviorStatus.Running:
                        return status;
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }
            }

            return BehaviorStatus.Success;
        }

        public void Tick(double now)
        {
            if (Done) return;
            _input.now = now;
            switch (update_tree(_node, _input, _output))
            {
                case BehaviorStatus.Running: break; 
                default: Done = true; break; 
            }
        }

        public void Exit()
        {
            _input?.Dispose();
            _output?.Dispose();
            Done = true;
            TreeFactory.StopWatch(this);
        }

        void IRunner.Pause()
        {
        }

        void IRunner.Resume()
        {
        }

        /// <summary>
        /// Collects each node whose work data says it is running, keyed by hierarchyId, and keeps
        /// any entry already present.
        /// </summary>
        void IBTRunner.CollectRunningInformation(System.Collections.Generic.Dictionary<int, TreeCore> to)
        {
            if (_node == null) return;
            _node.Foreach(o =>
            {
                if (_input.workData.GetStatus(o.hierarchyId) == CompStatus.RUNING &&
                    !to.ContainsKey(o.hierarchyId))
                    to.Add(o.hierarchyId, o);
            }, true);
        }
    }
}
