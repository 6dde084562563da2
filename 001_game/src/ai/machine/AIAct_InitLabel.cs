/*
 * Gives the entity a Lua-decorated label once its prefab has loaded. Start checks that Lua is
 * initialised, that a script name is set and that the prefab exists, then attaches a private
 * auxiliary. The auxiliary starts reading the prefab on Enter and polls the read on each tick.
 * When the read finishes, it attaches a SimpleLabel with a Lua decoration if an object arrived,
 * and detaches itself in either case.
 */
using game.ai.entity;
using pure.assetdb;
using pure.lua;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.ticker;
using UnityEngine;

namespace game.ai.machine
{
    [CpxAction("aiInitLabel",  pure.assetdb.ScriptUsage.Any)]
    public class AIAct_InitLabel : CpxAction
    {
        public string prefab;
        public string lua;
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<RpxZero>(input);
            ctx.status = pure.database.tree.CompStatus.COMPLETE;

            var e = input.GetEntity<IModelEntity>();
            // If any check fails, no label is made and the action still completes.
            if (LuaManager.inited && !string.IsNullOrEmpty(this.lua) && AssetUtils.Contains<GameObject>(prefab))
            {
                e.Attach(new aux_reader(this));
            }
        }

        protected override pure.behavior.BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return pure.behavior.BehaviorStatus.Failure;
        }

        private class aux_reader : IAuxInternalTick
        {
            private AIAct_InitLabel _def;
            private IModelEntity _entity;
            private IAssetTask<GameObject> _reader;

            internal aux_reader(AIAct_InitLabel def)
            {
                this._def = def;
            }

            void IAuxiliary.SetEntity(IEntity entity)
            {
                this._entity = (IModelEntity) entity;
            }

            void IAuxiliary.Enter()
            {
                // The read is requested with scene lifetime; Tick relies on Enter having run first
                // so that the task exists.
                _reader = AssetUtils.Read<GameObject>(_def.prefab, AssetLife.SceneLife);
            }
            void IAuxiliary.Exit()
            {
            }

            void ITicker.Tick(double now)
            {
                if (_reader.isDone)
                {
                    var go = _reader.asset;
                    // Unity object truthiness: a null or destroyed asset skips the label.
                    if (go)
                    {
                        _entity.Attach(new SimpleLabel(go)).Add(new LabelDeco_Lua(_def.lua));
                    }
                    // Detaching after the first completed read stops further polling.
                    _entity.Detach(this);
                }
            }
        }
    }
}
