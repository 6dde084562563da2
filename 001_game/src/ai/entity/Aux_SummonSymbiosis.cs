/*
 * Each tick checks the owner. Once the owner is dead or disposed, the attached entity either
 * becomes InActivate and runs its BecomeInVisible action tree, or, when it has no such action, is
 * marked for disposal.
 */
using game.mono.data;
using pure.stateMachine;
using pure.ticker;
using game.ai.scenetree;

namespace game.ai.entity
{
    /// <summary>
    /// 关联到主人身上，主人消失时自身也消失.
    /// </summary>
    public class Aux_SummonSymbiosis : IAuxInternalTick
    {
        private readonly IModelEntity _owner;
        private IModelEntity _entity;

        public Aux_SummonSymbiosis(IModelEntity owner)
        {
            _owner = owner;
        }

        void IAuxiliary.SetEntity(IEntity entity)
        {
            // The cast throws if the entity is not an IModelEntity.
            _entity = (IModelEntity) entity;
        }

        void IAuxiliary.Enter()
        {
        }

        void IAuxiliary.Exit()
        {
        }

        void ITicker.Tick(double now)
        {
            // A null owner never triggers removal.
            if (_owner == null) return;
            if (_owner.mode == ActionMode.Dead || _owner.isDisposed)
            {
                quit();
            }
        }

        private void quit()
        {
            if (_entity.actionCollection.TryGet(ActionType.BecomeInVisible, out var scene))
            {
                _entity.mode = ActionMode.InActivate;
                _entity.Attach(new Aux_SceneTreeRunner(scene.root));
            }
            else
            {
                _entity.MarkWillDispose();
            }
        }
    }
}
