/*
 * Runs a scene act tree, or one subtree of it, for a single model entity. A runner is built around
 * a root and a node, bound to an entity with SetEntity, started with Enter and then advanced by
 * Tick. Tick first waits for any animation preload, then updates the node's children in order;
 * once they stop running, it raises completeEvent and calls OnActComplete. Exit stops the root,
 * disposes the shared input and output and drops all references. SceneActRunner_Normal does
 * nothing on completion, while SceneActRunner_Actor can hold a scene IO lock while entered and
 * detaches itself from its entity when the act completes.
 */
using System.Collections.Generic;
using game.ai.auxliliary;
using game.ai.entity;
using game.scene;
using pure;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.ticker;
using pure.utils.events;
using XLua;

namespace game.ai.scenetree
{
    public class SceneActRunner_Normal : SceneActRunnerBase
    {
        protected override void OnActComplete()
        {
        }

        /// <summary>
        /// Runs the whole tree, since the root is also the node whose children get updated.
        /// </summary>
        public SceneActRunner_Normal(SceneActRoot root) : this(root, root)
        {
        }

        public SceneActRunner_Normal(SceneActRoot root, BehaviorTree<SceneInput, SceneOutput> node) : base(root, node)
        {
        }
    }

    public class SceneActRunner_Actor : SceneActRunnerBase, IControlBlocker, IAuxInternalTick
    {
        private readonly bool _isLocker;

        /// <summary>
        /// Always reports IOLock, whatever _isLocker holds.
        /// </summary>
        public SceneSpecialMode sceneMode
        {
            get { return SceneSpecialMode.IOLock; }
        }

        public SceneActRunner_Actor(SceneActRoot root, BehaviorTree<SceneInput, SceneOutput> node, bool isLock) : base(
            root, node)
        {
            _isLocker = isLock;
        }

        /// <summary>
        /// The lock is taken only when the runner was constructed with isLock, and OnExit releases
        /// it under the same flag.
        /// </summary>
        protected override void OnEnter()
        {
            base.OnEnter();
            if (_isLocker)
            {
                SceneManager.AddLocker(this);
            }
        }

        protected override void OnExit()
        {
            if (_isLocker)
            {
                SceneManager.RemoveLocker(this);
            }
        }

        /// <summary>
        /// Removes this runner from the entity it ran on.
        /// </summary>
        protected override void OnActComplete()
        {
            entity.Detach(this);
        }
    }

    public abstract class SceneActRunnerBase : IBTRunner
    {
        bool _paused;
        BehaviorTree<SceneInput, SceneOutput> _node;
        SceneActRoot _root;
        System.Collections.IEnumerator _anim_process;
        protected abstract void OnActComplete();
        /// <summary>
        /// _input and _output are shared by every node update of this runner and carry per-node
        /// state through workData; Exit disposes them and sets them to null.
        /// </summary>
        private SceneInput _input = new SceneInput();
        private SceneOutput _output = new SceneOutput();

        public IBehaviorInput input
        {
            get { return _input; }
        }

        public IModelEntity entity { get; private set; }
        public long entityId { get; private set; }
        public bool disposable { get; set; }
        public bool Done { get; private set; }
        public int runnerId { get; private set; }

        public SimpleEvent<SceneActRunnerBase> completeEvent { get; } = new SimpleEvent<SceneActRunnerBase>();
        public SimpleEvent<SceneInput, SceneOutput> processNext { get; } = new SimpleEvent<SceneInput, SceneOutput>();
        public int sourceId { get; }
        public string sourceKey { get; }
        public bool disposeAtEnd { get; set; }

        protected SceneActRunnerBase(SceneActRoot root)
            : this(root, root)
        {
        }

        /// <summary>
        /// _input is partly filled before the null check, but a null root still aborts construction
        /// with an exception.
        /// </summary>
        protected SceneActRunnerBase(SceneActRoot root, BehaviorTree<SceneInput, SceneOutput> node)
        {
            _root = root;
            _node = node;
            _input.runner = this;
            _input.root = root;
            if (root == null)
            {
                throw new System.Exception("root is nil");
            }

            _input.workData = root.GetWorkData();
            // Stays -1 until SetEntity copies the entity's runtimeId.
            this.runnerId = -1;
            this.sourceKey = root.treeSourceKey;
            this.sourceId = root.treeSourceId;
        }

        public SceneActRunnerBase SetPlot(game.mono.mono.Plot_Dll plot)
        {
            _input.plot = plot;
            return this;
        }

        /// <summary>
        /// Must be called before Enter, because preloading and QuickComplete use entity. An entity
        /// that is not an IModelEntity throws after _input.host has already been set to null.
        /// </summary>
        public void SetEntity(IEntity val)
        {
            _input.host = val as IModelEntity;
            this.entity = val as IModelEntity;
            if (this.entity == null)
            {
                throw new System.Exception("Entity must be typeof IModelEntity");
            }

            this.entityId = this.entity.id;
            this.disposeAtEnd = false;
            runnerId = val.runtimeId;
        }

        public void Enter()
        {
            TreeFactory.StartWatch(this);
            OnEnter();
        }

        /// <summary>
        /// With the Editor load method, preloads are only requested and the tree starts at once.
        /// Otherwise the preload coroutine is stepped immediately, and Tick keeps stepping it and
        /// skips tree updates until it ends.
        /// </summary>
        protected virtual void OnEnter()
        {
            if (game.asset.AnimatorManager.loadMethod == AssetLoadMethod.Editor)
            {
                new SceneActPreloader(this.entity, _root).Read();
            }
            else
            {
                _anim_process = preload();
                if (!_anim_process.MoveNext())
                {
                    _anim_process = null;
                }
            }
        }

        /// <summary>
        /// Only a runner whose node is the root preloads; runners on a subtree start without
        /// waiting.
        /// </summary>
        System.Collections.IEnumerator preload()
        {
            if (_root == _node)
            {
                var p = new SceneActPreloader(this.entity, _root).Load();
                while (!p.isDone)
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Nothing is updated while preloading or paused. If update_node returns Running and
        /// disposeAtEnd is false, the runner continues next tick; Success, Failure, or Running with
        /// disposeAtEnd set all complete the runner.
        /// </summary>
        public void Tick(double now)
        {
            if (_anim_process != null)
            {
                if (!_anim_process.MoveNext())
                {
                    _anim_process = null;
                }
            }

            if (_anim_process != null || this._paused)
            {
                return;
            }

            _input.now = now;
            if (update_node(_node, _input, _output) == BehaviorStatus.Running)
            {
                if (!disposeAtEnd)
                {
                    return;
                }
            }


            // OnActComplete and listener removal still run if a completeEvent handler throws.
            try
            {
                this.Done = true;
                this.disposable = true;
                this.completeEvent.Invoke(this);
            }
            finally
            {
                OnActComplete();
                this.completeEvent.RemoveAllListeners();
            }
        }

        public void ProcessNext()
        {
            if (_input != null)
            {
                processNext.Invoke(_input, _output);
            }
        }

        /// <summary>
        /// Switches the input to Quick mode and runs one Tick at the entity's current time. Nodes
        /// that honour Quick mode, such as SceneCon_HasMission, then fail a pending check instead
        /// of waiting.
        /// </summary>
        public void QuickComplete()
        {
            if (_input != null)
            {
                this._input.mode = ProcessMode.Quick;
                this.Tick(this.entity.time.time);
            }
        }

        /// <summary>
        /// Updates children in order like a sequence: disabled or already COMPLETE children are
        /// skipped, a Success moves on to the next child, and the first Failure or Running is
        /// returned. With children A (complete), B (success) and C (running), the result is Running
        /// from C; if every child succeeds or is skipped, the result is Success.
        /// </summary>
        static BehaviorStatus update_node(BehaviorTree<SceneInput, SceneOutput> node, SceneInput input,
            SceneOutput output)
        {
            for (int i = 0, max = node.numChildren; i < max; i++)
            {
                var e = node.GetChildAt(i);
                if (!e.enabled || e.GetStatus(input) == CompStatus.COMPLETE)
                {
                    continue;
                }

                var r = e.Update(input, output);
                switch (r)
                {
                    case BehaviorStatus.Success:
                        break;
                    //all sibling nodes shall be skip
                    case BehaviorStatus.Failure:
                    case BehaviorStatus.Running:
                        return r;
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }
            }

            return BehaviorStatus.Success;
        }

        protected virtual void OnExit()
        {
        }

        /// <summary>
        /// Stops the root through the current input and output before disposing them; afterwards
        /// the runner holds no root, entity, input or output.
        /// </summary>
        public void Exit()
        {
            OnExit();
            if (this._root != null && _input != null && _output != null)
            {
                this._root.Stop(_input, _output);
            }

            if (_input != null)
            {
                _input.Dispose();
            }

            if (_output != null)
            {
                _output.Dispose();
            }

            _root = null;
            _input = null;
            _output = null;
            this.entity = null;
            this.Done = true;
            this.disposable = true;
            this.processNext.RemoveAllListeners();
            this.completeEvent.RemoveAllListeners();
            TreeFactory.StopWatch(this);
        }

        /// <summary>
        /// Pause and Resume reach only the direct children of _node; Tick also checks _paused and
        /// skips updates while it is set.
        /// </summary>
        public void Pause()
        {
            _paused = true;
            for (int i = 0; i < _node.numChildren; i++)
            {
                _node.GetChildAt(i).Pause(this._input, this._output);
            }
        }

        public void Resume()
        {
            _paused = false;
            for (int i = 0; i < _node.numChildren; i++)
            {
                _node.GetChildAt(i).Resume(this._input, this._output);
            }
        }

        /// <summary>
        /// Walks the node's subtree and records each node whose status in workData is RUNING, keyed
        /// by hierarchyId. A node already recorded is skipped, and running distributors other than
        /// _node also add their own running entries through FindRunning.
        /// </summary>
        [BlackList]
        public void CollectRunningInformation(Dictionary<int, TreeCore> to)
        {
            if (this.input == null || this.input.workData == null|| this._node == null)
            {
                return;
            }
            this._node.Foreach((o) => { collect_child(this.input.workData, o, to); }, true);
        }

        private void collect_child(BtWorkData current, TreeCore core, Dictionary<int, TreeCore> added)
        {
            var state = current.GetStatus(core.hierarchyId);
            if (state == CompStatus.RUNING)
            {
                if (!added.ContainsKey(core.hierarchyId))
                {
                    added.Add(core.hierarchyId, core);
                    if (core is IDistributor d && this._node != core)
                    {
                        d.FindRunning(input, added);
                    }
                }
            }
        }
    }
}
