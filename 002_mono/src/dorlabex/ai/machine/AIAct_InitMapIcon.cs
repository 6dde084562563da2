/*
 * Gives an entity a Lua-driven map icon once the icon's prefab has loaded. Starting the action
 * completes its context and attaches a private aux_reader. The reader begins an
 * application-lifetime load in Enter and polls it in Tick. Once loaded, it installs a
 * MapIconGen_Lua with a single big-map style and the configured Lua file. It then re-registers the
 * entity with MapManager and detaches itself. The action itself finishes at once.
 */
using game.ai.entity;
using game.mono.range;
using game.ui;
using mono.ui.map;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.ticker;
using pure.utils.task;

namespace dorlabex.ai.machine
{
    public class AIAct_InitMapIcon : CpxAction
    {
        private class aux_reader : IAuxInternalTick
        {
            private readonly AIAct_InitMapIcon _def;

            private IModelEntity _entity;
            private IAssetTask<UnityEngine.GameObject> _reader;

            internal aux_reader(AIAct_InitMapIcon def)
            {
                _def = def;
            }

            void IAuxiliary.SetEntity(IEntity entity)
            {
                _entity = (IModelEntity)entity;
            }

            void IAuxiliary.Enter()
            {
                _reader = AssetUtils.Load<UnityEngine.GameObject>(_def.prefab, AssetLife.Application);
            }

            void IAuxiliary.Exit()
            {
            }

            void ITicker.Tick(double now)
            {
                // Tick depends on Enter having started the load; until the load finishes, each
                // tick returns early.
                if (!_reader.isDone)
                    return;

                var prefab = _reader.asset;
                if (prefab)
                {
                    // This replaces any map generator the entity already had. The single style
                    // uses the loaded prefab on the big map with a round range of radius 9999.
                    _entity.mapGenerator =
                        new MapIconGen_Lua
                        {
                            styles = new[]
                            {
                                new MapStyle
                                {
                                    prefab = prefab,
                                    mapType = game.ui.MapSize.Big,
                                    range = new Range_Data
                                    {
                                        mode = RangeMode.Round,
                                        radius = 9999,
                                    },
                        },
                            },
                            luaFile = _def.lua,
                        };
                    // The entity is removed and then re-added so that MapManager registers it
                    // afresh after the generator change, whether or not it was registered before.
                    MapManager.Remove(_entity);
                    MapManager.Add(_entity);
                }

                // Detaching runs whether or not the prefab loaded, so a failed load leaves the
                // entity without a map icon and is not retried.
                _entity.Detach<aux_reader>(this);
            }
        }

        public string prefab;
        public string lua;
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var context  = GetContext<RpxZero>(input);
            context.status = CompStatus.COMPLETE;

            var entity = input.GetEntity<IModelEntity>();
            entity.Attach<aux_reader>(new aux_reader(this));
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
