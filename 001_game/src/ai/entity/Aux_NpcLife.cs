using game.ai.scenetree;
using game.mono.data;
using pure.stateMachine;
using pure.ticker;

namespace game.ai.entity
{
    /// <summary>
    /// Lifetime of a summoned NPC: once the time passes the due time, the NPC leaves as
    /// Aux_SummonSymbiosis makes it leave (its BecomeInVisible tree when it has one, otherwise it is
    /// disposed). It leaves once; detaching this before then keeps the NPC.
    /// </summary>
    public class Aux_NpcLife : IAuxInternalTick
    {
        private readonly double _duetime;
        private IModelEntity _entity;
        private bool _done;

        public Aux_NpcLife(double duetime)
        {
            _duetime = duetime;
        }

        void IAuxiliary.SetEntity(IEntity entity)
        {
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
            if (_done || now < _duetime) return;
            _done = true;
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
