/*
 * Attaches a HUD label to an entity once the label's prefab has loaded. Starting the action marks
 * the context complete and attaches a private aux_reader to the entity. The reader begins an
 * application-lifetime load in Enter and polls that load in each Tick. When the load finishes it
 * attaches a HudLabel built from the prefab and labelName, then detaches itself. The action
 * finishes at once, so the label only appears some ticks later.
 */
using game.ai.entity;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.ticker;
using dorlabex.entity.label;

namespace dorlabex.ai.entity {
    public class AIAct_InitHudLabel : CpxAction {
        private class aux_reader : IAuxInternalTick {
            private  AIAct_InitHudLabel _def;
            
            private IModelEntity _entity;
            private IAssetTask<UnityEngine.GameObject> _reader;
            
            internal aux_reader(AIAct_InitHudLabel def) {
                _def = def;
            }
            
            void IAuxiliary.SetEntity(IEntity entity) {
                _entity = (IModelEntity)entity;
            }

            void IAuxiliary.Enter() {
                _reader = AssetUtils.Load<UnityEngine.GameObject>(_def.prefab, AssetLife.Application);
            }
            void IAuxiliary.Exit() {}
            void ITicker.Tick(double now) {
                // Tick depends on Enter having started the load. Until the load finishes, it
                // returns without doing anything.
                if (_reader.isDone == false)
                    return;

                var prefab = _reader.asset;
                // If the load gave no prefab, no label is attached, but the reader still detaches
                // below, so the load is not retried.
                if (prefab) {
                    _entity.Attach<HudLabel>(new HudLabel(prefab, _def.labelName));
                }
                _entity.Detach<aux_reader>(this);
            }
        }
        public string prefab;
        public string labelName;
        protected override void OnStart(CpxInput input, CpxOutput output) {
            var context  = GetContext<RpxZero>(input);
            context.status = CompStatus.COMPLETE;

            var entity = input.GetEntity<IModelEntity>();
            entity.Attach<aux_reader>(new aux_reader(this));
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output) {
            return BehaviorStatus.Success;
        }
    }
}
