/*
 * An auxiliary that summons NPCs around the entity it is attached to, then detaches itself. Enter
 * builds an enumerator that Tick advances one step per call. It looks up the state machine named
 * by the summon act, loads the prefab over several ticks, checks the prefab for NPC, physics and
 * instance components, and then creates qty summons in a single step. Each summon comes from the
 * pool, is placed at a random passable point, wrapped in a summon_entity, given a relation and a
 * follow target, and registered with EntityManager. When the act has children the summon starts
 * hidden and is handed to Aux_SummonEnter; otherwise it is shown and runs the machine at once.
 */
using System.Collections;
using UnityEngine;
using pure.stateMachine.machine;
using game.mono.data.npc;
using game.mono.data;
using game.physic;
using pure.physic;
using pure.utils.mathTools;
using pure.utils.fileTools;
using pure.utils.debug;
using pure.utils.memory;
using game.ai.firefx;
using pure.assetdb;
using pure.database.tree;
using pure.ticker;
using pure.stateMachine;

namespace game.ai.entity
{
    public sealed class Aux_SummonNpc : IAuxInternalTick
    {
        private CpxController _control;
        private IModelEntity _entity;
        /// <summary>
        /// This is null before Enter and after Exit, and Tick does nothing while it is null.
        /// </summary>
        private IEnumerator _enum;
        private readonly FireFxAct_Summon _tree;
        private readonly FireFxRoot _root;
        private IModelEntity _host;

        public Aux_SummonNpc(IModelEntity host, FireFxAct_Summon tree, FireFxRoot root)
        {
            _tree = tree;
            _root = root;
            _host = host;
        }

        void IAuxiliary.SetEntity(IEntity val)
        {
            _entity = val as IModelEntity;
        }

        void IAuxiliary.Enter()
        {
            _enum = build_progress();
        }

        void ITicker.Tick(double now)
        {
            if (_enum == null) return;

            if (!_enum.MoveNext())
            {
                // Detaching also happens when the sequence ends early on a missing machine or
                // component.
                _entity.Detach<Aux_SummonNpc>(this);
            }
        }

        void IAuxiliary.Exit()
        {
            _enum = null;
        }

        private IEnumerator build_progress()
        {
            // The machine is looked up by the file-name part of _tree.machine.
            if (!MachineFileUtils.TryGet(FileTools.GetFileName(_tree.machine), out _control))
            {
                GlobalLogger.Error("machine " + _tree.machine + " lost");
                yield break;
            }

            var loader = new PrefabLoader();
            var p = _tree.prefab;
            var load = loader.Load(p, AssetLife.Application);
            // Each step of the loader costs one Tick.
            while (load.MoveNext())
            {
                yield return null;
            }
            // A missing prefab ends the sequence without logging.
            if (!loader.prefab) yield break;

            var go = loader.prefab;

            var npcData = go.GetComponentInChildren<NpcData_Dll>();
            if (!npcData)
            {
                GlobalLogger.Error(p + " has no npcData");
                yield break;
            }

            var physic = go.GetComponentInChildren<PhysicData_Dll>();
            if (!physic)
            {
                GlobalLogger.Error(p + " has no physicData");
                yield break;
            }

            if (!go.GetComponentInChildren<NpcInstance_Dll>())
            {
                GlobalLogger.Error(p + " has no npcInstance");
                yield break;
            }

            var collider = go.GetComponentInChildren<CapsuleCollider>();
            // A radius of 0.3 is used when the prefab has no capsule collider.
            float radius = collider ? collider.radius : 0.3f;

            // A qty of zero or less creates nothing.
            for (int i = 0; i < _tree.qty; i++)
            {
                create_sommon(go, npcData, physic, radius);
            }
        }

        private void create_sommon(GameObject prefab, NpcData_Dll npcData, PhysicData_Dll physic,
            float radius)
        {
            var go = GameObjectPool.Get(prefab, LifeMode.SceneLife);
            var instance = go.GetComponentInChildren<NpcInstance_Dll>();
            //重生成的线，不要自动生成大地图把主线怪生成了
            instance.autoCreate = false;
            // The position is taken around this aux's entity but tested against the host's nav
            // scene.
            var pos = pick_random_position(radius, _host.navScene);

            var root = _host.navScene != null ? _host.navScene.transform : null;

            var tm = go.transform;
            // Parenting keeps local values, so the world position is assigned right after.
            tm.SetParent(root, false);
            tm.position = pos;
            tm.localScale = Vector3.one;

            IModelEntity entity = new summon_entity(go, physic.speed, EntityType.Npc,
                instance.CreateRenderer(go, true))
            {
                id = GUID.GenerateLong64ByIntanceId(go.GetInstanceID()),
                orientation = go.transform.eulerAngles.y,
                name = go.name,
                rvo = physic.rvoData,
                relation = npcData.relation,
                physicStatus = PhysicMode.UseGravity | PhysicMode.UseCollide | PhysicMode.UseGeometry,
            };
            entity.mode = ActionMode.InActivate;
            entity.navLayer = _host.navLayer;
            game.lua.BridgeCallLua.SummonNpc(npcData.npcId, entity, this._entity, instance.properties);
            var prop = entity.Attach<Aux_Npc>(new Aux_Npc())
                .Set(instance)
                .Set(instance.initData)
                .Set(npcData)
                .SetBirthPoint(pos);
            // This replaces the relation taken from npcData in the initializer.
            entity.relation = _entity.isHost ? Relation.Ally : _entity.relation;
            entity.Attach<game.ai.auxliliary.Aux_Physic>(new game.ai.auxliliary.Aux_Physic()).ChangeModel(go);
            entity.orientation = _entity.orientation;
            entity.runtimeController.instanceID = go.GetInstanceID();
            entity.targets.Set(TargetType.Follow, _entity);

            if (_tree.numChildren > 0)
            {
                entity.mode = ActionMode.InActivate;
                entity.visible = false;
                entity.interactive = false;
                foreach (var r in entity.GetComponentsInChildren<Renderer>())
                {
                    r.enabled = false;
                }

                // The summon is hidden and non-interactive with renderers off, and Aux_SummonEnter
                // receives the act, root, machine and host.
                entity.Attach(new Aux_SummonEnter(_tree, _root, _control, _host));
            }
            else
            {
                entity.visible = true;
                entity.interactive = true;
                foreach (var r in entity.GetComponentsInChildren<Renderer>())
                {
                    r.enabled = true;
                }

                entity.mode = ActionMode.Idle;
                entity.runtimeController.ChangeSource(_control);
                if (_tree.duration > 0)
                {
                    // The lifetime end is absolute: a duration of 5 at time 12 ends at 17.
                    entity.Attach(new Aux_NpcLife(_tree.duration + entity.time.time));
                }

                if (_tree.symbiosis)
                {
                    // Ties the summon's life to the host.
                    entity.Attach<Aux_SummonSymbiosis>(new Aux_SummonSymbiosis(_host));
                }
            }

            var taunt = go.GetComponent<NpcTaunt_Dll>();
            if (taunt)
            {
                entity.Attach(taunt);
            }

            // The entity is registered before Initialize is called.
            game.manager.EntityManager.Add(entity);
            entity.Initialize();
        }

        /// <summary>
        /// Makes up to 10 tries. Each takes an angle from angleRange plus the summoner's
        /// orientation, and a distance between radius and radius+offset, where radius adds the
        /// summoner's radius. For example, 0.3+0.5=0.8; distanceRange (1,3) with a draw of 0.5
        /// gives offset 2, and a final draw of 0.5 gives 1.8. The first passable point wins, and a
        /// null scene accepts the first try.
        /// </summary>
        private Vector3 pick_random_position(float radius, IPhysicScene sc)
        {
            radius += _entity.radius;
            var point = _entity.position;
            var seed = _entity.orientation;
            for (int i = 0; i < 10; i++)
            {
                var angle = Mathf.Lerp(_tree.angleRange.x, _tree.angleRange.y, _entity.nextRandom);
                angle += seed;
                var dir = VectorMath.Rotate(Vector3.forward, angle);

                //偏移量
                var offset = Mathf.Lerp(_tree.distanceRange.x, _tree.distanceRange.y, _entity.nextRandom);
                dir = dir.normalized * Mathf.Lerp(radius, radius + offset, _entity.nextRandom);
                dir += point;

                if (sc == null || sc.GetPassable(dir))
                {
                    return dir;
                }
            }

            // If all tries fail, the summoner's own position is used.
            return point;
        }

        /// <summary>
        /// A bare entity that holds the renderer and takes its start position, speed, type and name
        /// from the constructor.
        /// </summary>
        private sealed class summon_entity : NativeEntity
        {
            internal summon_entity(GameObject go, float sp, EntityType et, IModelRenderer r)
            {
                Attach<IModelRenderer>(r);
                MoveTo(go.transform.position);
                speed = sp;
                entityType = et;
                name = go.name;
            }
        }
    }
}
