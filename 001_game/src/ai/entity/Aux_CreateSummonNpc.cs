/*
 * Spawns a summoned NPC over several ticks as an auxiliary attached to the summoning entity. The
 * constructor reads the id, prefab, lifetime, create mode and machine name from a Lua table. Enter
 * starts a coroutine, and Tick advances it once per call until it ends, after which the auxiliary
 * detaches itself. The coroutine loads the prefab, checks its components, places and configures a
 * new entity that follows the summoner, and registers it with the entity manager.
 */
using System.Collections;
using pure.assetdb;
using UnityEngine;
using pure.stateMachine;
using game.ai.client;
using game.ai.machine;
using pure.stateMachine.machine;
using pure.ticker;
using game.ai.auxliliary;
using game.ai.scenetree;
using game.manager;
using game.mono.data;
using game.mono.data.npc;
using pure.physic;
using pure.utils.debug;
using pure.utils.material;
using pure.utils.memory;
using pure.utils.mathTools;
using game.physic;
using XLua;

namespace game.ai.entity
{
    public class Aux_CreateSummonNpc : IAuxInternalTick
    {
        private readonly long _id;
        private readonly string _prefab;
        private readonly double _duetime;
        private readonly string _machine;
        private readonly SummonCreate _create;

        private Vector3 _position;
        /// <summary>
        /// A zero position means a spot near the summoner is picked when the NPC is built.
        /// </summary>
        public Aux_CreateSummonNpc(LuaTable tb):this(tb, Vector3.zero)
        {
        }

        public Aux_CreateSummonNpc(LuaTable tb, Vector3 p)
        {
            _id = tb.Get<long>("id");
            _prefab = tb.Get<string>("prefab");
            _duetime = tb.Get<double>("duetime");
            _create = (SummonCreate) tb.Get<int>("mode");
            _machine = tb.Get<string>("machine");
            _position = p;
        }

        private IModelEntity _entity;
        
        void IAuxiliary.SetEntity(IEntity entity)
        {
            _entity = entity as IModelEntity;
        }
        
        void IAuxiliary.Enter()
        {
            _process = build_progress();
        }

        private IEnumerator _process;
        
        /// <summary>
        /// Runs the coroutine one step per tick. When it finishes, whether by success or by an
        /// early error, the auxiliary removes itself.
        /// </summary>
        void ITicker.Tick(double now)
        {
            if (_process != null && !_process.MoveNext())
            {
                _process = null;
                _entity.Detach<Aux_CreateSummonNpc>(this);
            }
        }

        private IEnumerator build_progress()
        {
            var loader = new PrefabLoader();
            var ie = loader.Load(_prefab, AssetLife.SceneLife);
            // Loading can span several ticks.
            while (ie.MoveNext())
                yield return null;

            // If the prefab or any required component is missing, an error is logged and the spawn
            // ends without creating anything.
            if (!loader.prefab)
            {
                GlobalLogger.Error("prefab " + _prefab + " lost");
                yield break;
            }
            var cur = loader.prefab;
            NpcData_Dll npcData = cur.GetComponentInChildren<NpcData_Dll>();
            if (!npcData)
            {
                GlobalLogger.Error(_prefab + " has no npcData");
                yield break;
            }

            PhysicData_Dll phData = cur.GetComponentInChildren<PhysicData_Dll>();
            if (!phData)
            {
                GlobalLogger.Error(_prefab + " has no physicData");
                yield break;
            }

            NpcInstance_Dll npcIns = cur.GetComponentInChildren<NpcInstance_Dll>();
            if (!npcIns)
            {
                GlobalLogger.Error(_prefab + " has no npcInstance");
                yield break;
            }

            npcIns.autoCreate = false;
            GameObject m_go = GameObjectPool.Get(loader.prefab);
            // Vector3.zero marks that no position was given, so a summon exactly at the world
            // origin is placed randomly instead. The prefab's capsule radius, or 0.3 without a
            // capsule, keeps the NPC clear of the summoner.
            if (_position == Vector3.zero)
            {
                CapsuleCollider coll = cur.GetComponentInChildren<CapsuleCollider>();
                float rdns = coll ? coll.radius : 0.3f;
                _position = pick_random_position(rdns, _entity.navLayer);
            }

            Transform parent = _entity.navScene.transform;
            Transform tran = m_go.transform;
            tran.SetParent(parent, false);
            // Placed before the entity is built, so npc_entity's MoveTo picks up this position.
            tran.position = _position;
            tran.localScale = Vector3.one;
            GameObjectUtils.SetActive(m_go, true);
            var newEntity = new npc_entity(m_go, phData.speed, EntityType.Npc, npcIns.CreateRenderer(m_go, true))
            {
                id = _id,
                name = m_go.name,
                rvo = phData.rvoData,
                physicStatus = (PhysicStatus) (PhysicMode.None)
            };
            newEntity.mode = ActionMode.InActivate;
            newEntity.Attach<Aux_Npc>(new Aux_Npc())
                .Set(npcIns)
                .Set(npcIns.initData)
                .Set(npcData)
                .SetBirthPoint(_position);
            newEntity.propertyCollection.Set(npcIns.properties);
            // A host's summon is always an ally; otherwise it shares the summoner's relation.
            newEntity.relation = _entity.isHost ? Relation.Ally : _entity.relation;
            newEntity.Attach<Aux_Physic>(new Aux_Physic()).ChangeModel(m_go);
            newEntity.targets.Set(TargetType.Follow, _entity);
            newEntity.orientation = _entity.orientation;
            if (_duetime > 0)
            {
                newEntity.Attach(new Aux_NpcLife(_duetime));
            }

            CpxController mpx;
            // A named machine file takes priority; an empty name, or one that is not found, falls
            // back to the prefab's own machine data.
            if (string.IsNullOrEmpty(_machine) || !MachineFileUtils.TryGet(_machine, out mpx))
                mpx = npcIns.machineData.GetControl();
            
            newEntity.runtimeController.ChangeSource(mpx);
            newEntity.runtimeController.instanceID = m_go.GetInstanceID();
            newEntity.navLayer = _entity.navLayer;
           
            // In Create mode with a BecomeVisible action, the NPC starts hidden and inactive while
            // a scene tree runner plays its appearance. Otherwise it appears at once in Idle with
            // dissolve turned off.
            if (_create == SummonCreate.Create
                && newEntity.actionCollection.TryGet(ActionType.BecomeVisible, ActionPhase.Normal, out SourceScene sa))
            {
                newEntity.visible = false;
                newEntity.GetAttach<SingleRenderer>().visible = false;
                var ss = m_go.GetComponentsInChildren<Renderer>();
                foreach (var renderer in ss)
                {
                    renderer.enabled = false;
                }
                newEntity.mode = ActionMode.InActivate;
                SceneActRoot root = sa.root;
                if (root == null)
                {
                    GlobalLogger.Error("fuck tree is nil");
                    yield break;
                }
                newEntity.Attach(new Aux_SceneTreeRunner(root));
            }
            else
            {
                new SetShaderKeywordEnabledJob().Call(newEntity, ShaderProperty.KDissolveOn, false);
                newEntity.mode = ActionMode.Idle;
            }

            NpcTaunt_Dll ta = m_go.GetComponent<NpcTaunt_Dll>();

            if (ta)
            {
                newEntity.Attach(ta);
            }
            
            // Registered only after all attachments are set, then initialized.
            EntityManager.Add(newEntity);
            newEntity.Initialize();
        }

        /// <summary>
        /// Tries up to 10 random points around the summoner and returns the first passable one, or
        /// the summoner's own position if none is. Example: a collider radius of 0.3 plus a
        /// summoner radius of 0.5 gives 0.8, so the spread r lies in 0.8..5 and the distance in
        /// 0.8..0.8+r, at most 5.8.
        /// </summary>
        private Vector3 pick_random_position(float radius, short sceneLy)
        {
            EntityManager.TryGetNavigator(sceneLy, out var phy);
            radius += _entity.radius;
            
            Vector3 __center = _entity.position;
            float __ro = _entity.orientation;
            for (int i = 0; i < 10; i++)
            {
                // Any direction around the summoner, offset by its orientation.
                float a = Mathf.Lerp(-180f, 180f, _entity.nextRandom) + __ro;
                Vector3 dir = VectorMath.Rotate(Vector3.forward, a);
                float r = Mathf.Lerp(radius, 5f, _entity.nextRandom);

                dir = dir.normalized * Mathf.Lerp(radius, radius + r, _entity.nextRandom);
                dir = __center + dir;
                    
                // Without a navigator for the layer, the first candidate is accepted.
                if (phy == null || phy.GetPassable(dir)) 
                {
                    return dir;
                }
            }

            return __center;
        }

        void IAuxiliary.Exit()
        {
        }

        /// <summary>
        /// A minimal native entity that attaches the renderer and sets the start position, speed,
        /// type and name.
        /// </summary>
        private sealed class npc_entity : NativeEntity
        {
            internal npc_entity(GameObject go, float sp, EntityType et, IModelRenderer render)
            {
                this.Attach<IModelRenderer>(render);

                this.MoveTo(go.transform.position);
                speed = sp;
                entityType = et;
                name = go.name;
            }
        }
    }
}
