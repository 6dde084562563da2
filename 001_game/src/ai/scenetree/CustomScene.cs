/*
 * Three auxiliaries that run scene-action trees on an entity. Aux_SceneTreeRunner and
 * Aux_FadeOutTree take their ticking from SceneActRunnerBase and differ only on completion: the
 * first just detaches itself, the second also marks the entity for disposal. Aux_RunTree looks up
 * a tree by ActionType in the entity's action collection, drives its own SceneActRunner_Normal,
 * stays registered as an IOLock scene locker for its lifetime and reports the outcome to a Lua
 * callback on exit.
 */
using game.ai.entity;
using game.scene;
using game.mono.data;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.ticker;
using XLua;

namespace game.ai.scenetree
{
    public class Aux_FadeOutTree : SceneActRunnerBase, IAuxInternalTick
    {
        public Aux_FadeOutTree(SceneActRoot root) : base(root)
        { }

        public Aux_FadeOutTree(SceneActRoot root, BehaviorTree<SceneInput, SceneOutput> node) : base(root, node)
        { }

        protected override void OnEnter()
        { }

        protected override void OnExit()
        { }

        protected override void OnActComplete()
        {
            entity.MarkWillDispose();
            entity.Detach(this);
        }
    }

    public class Aux_RunTree : IAuxInternalTick, IControlBlocker
    {
        private IModelEntity       _entity;
        private LuaFunction        _call;
        private readonly ActionType _act;
        private bool               _success;

        private SceneActRoot       _root;
        private SceneActRunner_Normal _runner;
        public SceneSpecialMode sceneMode => SceneSpecialMode.IOLock;

        public Aux_RunTree(ActionType act, LuaFunction call)
        {
            _call = call;
            _act = act;
            // The locker is registered from construction until Exit, so it also covers the ticks
            // spent waiting for the controller and the tree, not only the run itself.
            SceneManager.AddLocker(this);
        }

        void IAuxiliary.SetEntity(IEntity entity)
        {
            _entity = entity as IModelEntity;
        }

        void IAuxiliary.Enter()
        { }

        void ITicker.Tick(double now)
        {
            // Nothing happens while the entity has no runtime controller. If the action exists but
            // its root is null, get_tree does not detach, so the lookup repeats on the next tick.
            if (_entity.runtimeController == null || (_root == null && !get_tree()))
            {
                return;
            }

            if (_runner == null)
            {
                _runner = new SceneActRunner_Normal(_root);
                _runner.SetEntity(_entity);
                _runner.Enter();
            }

            if (_runner != null)
            {
                _runner.Tick(now);
                // Only a finished runner sets success; if the action is missing or the auxiliary
                // is detached any other way, the callback receives false.
                if (_runner.Done)
                {
                    _success = true;
                    _entity.Detach(this);
                }
            }
        }

        private bool get_tree()
        {
            if (!_entity.actionCollection.TryGet(_act, out var act))
            {
                _entity.Detach(this);
                return false;
            }

            _root = act.root;
            return _root != null;
        }

        void IAuxiliary.Exit()
        {
            SceneManager.RemoveLocker(this);
            if (_call != null)
            {
                _call.Action(_success);
                // Cleared after the call so the callback fires at most once.
                _call = null;
            }
        }
    }

    public class Aux_SceneTreeRunner : SceneActRunnerBase, IAuxInternalTick
    {
        public Aux_SceneTreeRunner(SceneActRoot root) : base(root)
        { }

        public Aux_SceneTreeRunner(SceneActRoot root, BehaviorTree<SceneInput, SceneOutput> node) : base(root, node)
        { }

        protected override void OnEnter()
        { }

        protected override void OnExit()
        { }

        protected override void OnActComplete()
        {
            entity.Detach(this);
        }
    }
}
