/*
 * Auxiliary that plays one fire-fx behavior tree branch on an entity. Enter builds an FxFireRunner
 * aimed one unit ahead of the entity, and each Tick advances it. Once the runner is done, the
 * completion callback is invoked, any exception it throws is logged, and the auxiliary detaches
 * itself from the entity. Exit disposes the runner and drops the callback.
 */
using System;
using pure.behavior;
using pure.stateMachine;
using pure.ticker;
using pure.utils.debug;
using pure.utils.mathTools;
using game.ai.entity;

namespace game.ai.firefx
{
    public abstract class Aux_FxBranchRunner : IAuxInternalTick
    {
        public delegate void OnTreeComplete(IModelEntity entity);
        public OnTreeComplete onTreeComplete;
        
        private IModelEntity _entity;
        private readonly FireFxRoot _root;
        
        private readonly BehaviorTree<FireFxInput, FireFxOutput> _node;

        private FxFireRunner _runner;
        
        protected Aux_FxBranchRunner(FireFxRoot root, BehaviorTree<FireFxInput, FireFxOutput> runNode)
        {
            _root = root;
            _node = runNode;
        }

        void IAuxiliary.SetEntity(IEntity entity)
        {
            _entity = (IModelEntity)entity;
        }

        void IAuxiliary.Enter()
        {
            // The aim point is one unit in front of the entity, fixed from its orientation at
            // Enter time.
            var pos = _entity.position + VectorMath.Rotate(UnityEngine.Vector3.forward, _entity.orientation);
            _runner = new FxFireRunner(_entity, _root, _node) { targetPos = pos };
        }

        void ITicker.Tick(double now)
        {
            _runner.Tick(now);
            if (!_runner.Done) return;
            try
            {
                onTreeComplete?.Invoke(_entity);
            }
            catch (Exception e)
            {
                GlobalLogger.Error(e);
            }
            finally
            {
                // Detach sits in finally, so a throwing callback still leaves the finished
                // auxiliary detached.
                _entity.Detach(this);
            }
        }

        void IAuxiliary.Exit()
        {
            if (_runner != null)
            {
                _runner.Dispose();
                _runner = null;
            }
            onTreeComplete = null;
            GC.SuppressFinalize(this);
        }
    }
}
