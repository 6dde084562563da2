/*
 * Bullet action that keeps a buff on every entity inside the bullet's sight area for a set
 * duration. Each update searches for targets around the bullet and filters them by entity and npc
 * type. The context then adds the buff to newcomers and removes it from entities that have left,
 * tracking the buff handle per entity id.
 */
using UnityEngine;
using game.ai.entity;
using pure.behavior;
using game.lua;
using game.ai.machine.vo;
using game.mono;
using game.mono.range;
using pure.assetdb;
using pure.database.tree;
using UnityEngine.Assertions;
using System.Collections.Generic;
using System.Linq;
using pure.utils.debug;
using pure.utils.memory;
using pure.utils.timeScale;

namespace game.ai.firefx
{
    [TreeAttribute("fxb:buff_area", ScriptUsage.BulletAction)]
    public class BulletAct_BuffArea : BulletAction
    {
        private class Context : BTContext
        {
            /// <summary>
            /// Maps entity id to the handle AddBuff returned, which is needed to remove that exact
            /// buff later.
            /// </summary>
            private Dictionary<long, long> _buffs = new Dictionary<long, long>();

            public double prevTime = 0;
            public double passTime = 0;
            protected override void Clean()
            {
                base.Clean();
                _buffs.Clear();
                _help.Clear();
            }

            private HashSet<long> _help = new HashSet<long>();
            
            /// <summary>
            /// _help holds this frame's ids. Entities already buffed are skipped, so a target that
            /// stays inside gets the buff only once. For example, with {1,2} buffed and {2,3} now
            /// in the area, 3 gains the buff and 1 loses it.
            /// </summary>
            public void Update(List<IModelEntity> entities, FxBuffVO buff)
            {
                _help.Clear();
                foreach (var e in entities) _help.Add(e.id);
                foreach (var e in entities)
                {
                    if (_buffs.ContainsKey(e.id)) continue;
                    // One VO is reused, with targetId overwritten for each new entity.
                    buff.targetId = e.id;
                    var ibuff = BridgeSkillUtils.AddBuff(buff);
                    _buffs.Add(e.id, ibuff);
                }
                // ToArray takes a snapshot so that entries can be removed while iterating.
                foreach (var pair in _buffs.ToArray())
                {
                    if (_help.Contains(pair.Key)) continue;
                    BridgeSkillUtils.RemoveBuff(pair.Key, pair.Value);
                    _buffs.Remove(pair.Key);
                }
            }
        }

        public SightData sight;
        public int buff;
        public float buffDuration;
        public int buffMaxOverlay;
        public Relation target;
        public EntityType entityType;
        public NpcType npcType;
        public float duration;

        public TimeScaleType timeScale;

        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.prevTime = input.now;
            ctx.passTime = 0;
            ctx.status = CompStatus.RUNING;
        }

        private void search_target(Context ctx, BulletInput input)
        {
            using (var recycleListVO = new RecycleListVO<IModelEntity>())
            {
                var list = recycleListVO.list;
                var host = input.host;
                var b = input.bullet;
                input.SearchTarget(SightAgent.Agent(b), sight, target, false, list);
                // Drops entities whose type shares no bit with entityType. Of the rest, non-NPCs
                // are kept, and NPCs only if their npcType shares a bit with npcType.
                list.RemoveAll(m =>
                {
                    if ((m.entityType & entityType) == 0) return true;
                    if ((m.entityType & EntityType.Npc) == 0
                        || (m.npcType & npcType) != 0) return false;
                    return true;
                });
                
                var buff = new FxBuffVO()
                {
                    hostId = host.id,
                    buffId = this.buff,
                    duration = buffDuration,
                    maxOverlay = buffMaxOverlay
                };
                ctx.Update(list, buff);
            }
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.RUNING)
            {
                // The search runs before the time check, so the final update still refreshes the
                // buffed set.
                search_target(ctx, input);
                if (input.TimeUp(timeScale, duration, ref ctx.prevTime, ref ctx.passTime))
                {
                    ctx.status = CompStatus.COMPLETE;
                }
            }
            return BehaviorStatusExtension.Get(ctx.status);
        }
    }
}
