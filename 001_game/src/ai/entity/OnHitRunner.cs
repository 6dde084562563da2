/*
 * Runs a hit-feedback action tree as an entity auxiliary. SetInput and SetAttacher must be called
 * before attaching, because Enter reads the input's root and the attacher's runtime id. Enter
 * evaluates the tree once, and every later Tick evaluates it again. The runner detaches itself as
 * soon as the result is no longer Running. Exit disposes the cloned input and output and stops the
 * tree watch.
 */
using System.Collections.Generic;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;

using pure.ticker;
using game.ai.firefx;


namespace game.ai.entity
{
    /// <summary>
    /// 被攻击反馈树执行器
    /// </summary>
    public class OnHitRunner : IAuxInternalTick, IBTRunner
    {
        private FireFxInput _input;
        private FireFxOutput _output;
        private IModelEntity _entity;


        public bool Done { get; private set; }

        public int runnerId { get; private set; }

        public int sourceId { get; private set; }

        public string sourceKey { get; private set; }

        private IModelEntity _self;
        private readonly FirefxAction _node;
        private HitContext _hitCtx;

        public OnHitRunner(FirefxAction src)
        {
            _node = src;
        }

        /// <summary>
        /// The runner owns clones of input and output, which Exit disposes. Work data is taken from
        /// the original input's root.
        /// </summary>
        public OnHitRunner SetInput(FireFxInput input, FireFxOutput output)
        {
            _input = input.Clone();
            _output = output.Clone();
            _input.workData = input.root.GetWorkData();
            return this;
        }

        public OnHitRunner SetAttacher(IModelEntity me, HitContext ctx)
        {
            _self = me;
            _hitCtx = ctx;
            return this;
        }

        void IAuxiliary.SetEntity(IEntity entity)
        {
            _entity = entity as IModelEntity;
        }

        /// <summary>
        /// Evaluates the tree once right away, so a tree that finishes instantly is detached during
        /// Enter.
        /// </summary>
        public void Enter()
        {
            sourceId = _input.root.treeSourceId;
            sourceKey = _input.root.treeSourceKey;
            runnerId = _self.runtimeId;
            TreeFactory.StartWatch(this);

            var status = update_tree(_node, _input, _output);
            if (status != BehaviorStatus.Running)
            {
                if (status == BehaviorStatus.Failure)
                {
                    _entity.Detach(this);
                    Done = true;
                }
                else
                {
                    Done = true;
                    _entity.Detach(this);
                }
            }
        }

        /// <summary>
        /// Evaluates the children as a sequence. COMPLETE children are skipped, Success moves on,
        /// and Running or Failure stops the pass. For example, with three children where the first
        /// is complete and the second returns Running, the result is Running, and the next pass
        /// resumes at the second child. Any other status throws.
        /// </summary>
        private static BehaviorStatus
            update_tree(FirefxAction node, FireFxInput input, FireFxOutput output)
        {
            for (int i = 0, num = node.numChildren; i < num; i++)
            {
                var child = node.GetChildAt(i);
                if (child.GetStatus(input) != CompStatus.COMPLETE)
                {
                    var status = child.Update(input, output);
                    switch (status)
                    {
                        case BehaviorStatus.Success:
                            continue;
                        case BehaviorStatus.Running:
                        case BehaviorStatus.Failure:
                            return status;
                        default:
                            throw new System.ArgumentOutOfRangeException();
                    }
                }
            }

            return BehaviorStatus.Success;
        }

        /// <summary>
        /// Stamps the current time on the input before re-evaluating the tree.
        /// </summary>
        void ITicker.Tick(double now)
        {
            _input.now = now;
            var status = update_tree(_node, _input, _output);
            if (status != BehaviorStatus.Running)
            {
                _entity.Detach(this);
                Done = true;
            }
        }

        public void Exit()
        {
            _input?.Dispose();
            _output?.Dispose();
            TreeFactory.StopWatch(this);
        }

        void IRunner.Pause()
        {
        }

        void IRunner.Resume()
        {
        }

        /// <summary>
        /// Walks the whole node tree and adds every node marked RUNING, once per hierarchyId.
        /// </summary>
        void IBTRunner.CollectRunningInformation(Dictionary<int, TreeCore> to)
        {
            if (_node == null)
                return;
            _node.Foreach(o =>
            {
                if (_input.workData.GetStatus(o.hierarchyId) == CompStatus.RUNING && !to.ContainsKey(o.hierarchyId))
                    to.Add(o.hierarchyId, o);
            }, true);
        }
    }
}
