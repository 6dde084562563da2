/*
 * Faces the host toward a target before an action: the current target if one is set, otherwise the
 * nearest entity found by a sight search. When the chosen target is not the host itself, it is
 * written to ctrl.presetTarget and ctrl.targetPos for later nodes, and the host looks at it. With
 * no usable target nothing changes, and the node completes in OnStart.
 */
using game.ai.entity;
using game.mono.range;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.memory;

namespace game.ai.firefx
{
    [Tree("fx:correctOrient", ScriptUsage.PluginExecute)]
    public sealed class FireFxAct_CorrectOrient : FirefxAction
    {
        public Relation relation;
        public NpcType npcType;
        public SightData sightData;

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            var host = input.host;
            var target = host.targets.Get(TargetType.Current) ?? find(input);
            if (target != null && target != host)
            {
                input.ctrl.presetTarget = target;
                input.ctrl.targetPos = target.position;
                host.LookAt(target);
            }
            ctx.status = CompStatus.COMPLETE;
        }

        IModelEntity find(FireFxInput input)
        {
            IModelEntity nearest = null;
            var src = input.host.position;
            var src_entity = input.host;
            // The list wrapper is disposed by the using declaration when find returns, after the
            // loop has picked its result.
            using var gen = new RecycleListVO<IModelEntity>();
            var list = gen.list;
            input.SearchTarget(SightAgent.Agent(src_entity), sightData, relation, false, list);
            if (list.Count == 0) return null;
            var dis = float.PositiveInfinity;
            for (int i = 0, max = list.Count; i < max; i++)
            {
                var dst = list[i];
                if (dst == src_entity) continue;
                // npcType is a bit mask applied only to NPCs. An NPC sharing no bit with it is
                // skipped, while non-NPC entities are not filtered by it.
                if (dst.entityType.HasFlag(EntityType.Npc))
                {
                    if ((npcType & dst.npcType) == 0) continue;
                }

                var delta = dst.position - src;
                // Squared distances keep the same order as real distances without a square root.
                // The strict < keeps the earlier entity in the list when two are equally near.
                var dst_dis = delta.sqrMagnitude;
                if (dst_dis < dis)
                {
                    dis = dst_dis;
                    nearest = dst;
                }
            }

            return nearest;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
