/*
 * Asks the Lua skill bridge for a follow-up skill for the host. When one is returned, it is queued
 * in the host's attackCollection, aimed at the current target or, without a target, at a point in
 * front of the host. The request carries the host id and the NPC attack-enter time, which is -1
 * for non-NPC data. It also carries the target id and distance; without a target the id is -1 and
 * the distance is left unset. The node completes in OnStart whether or not a skill was found.
 */
using game.ai.entity;
using game.ai.machine.vo;
using game.lua;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.mathTools;
using UnityEngine;

namespace game.ai.firefx
{
    [Tree("fx:fetch_continue_skill", ScriptUsage.PluginExecute)]
    public sealed class FireFxAct_FetchContinueSkill : FirefxAction
    {
        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            var host = input.host;
            var target = host.targets.Get(TargetType.Current);

            double attackEnterTime;

            if (host.data is Aux_Npc npc)
            {
                attackEnterTime = npc.attackEnterTime;
            }
            else
            {
                attackEnterTime = -1;
            }

            // 获取技能需要的AI信息
            var info = new SkillRetrieverInfo
            {
                entityId = host.id,
                enterAttackTime = attackEnterTime,
            };

            if (target != null)
            {
                info.targetId = target.id;
                info.distance = host.DistanceTo(target);
            }
            else
            {
                info.targetId = -1;
            }

            if (BridgeSkillUtils.FetchContinueSkill(info, out var vo))
            {
                if (target != null)
                {
                    vo.position = target.position;
                    vo.target = target;
                    vo.type = FireLocation.Target;
                }
                else
                {
                    vo.type = FireLocation.AssignPosition;
                    // With no target, the skill aims at the host position plus the forward vector
                    // rotated by the host orientation, so it fires along the host's facing
                    // direction.
                    vo.position = host.position + VectorMath.Rotate(Vector3.forward, host.orientation);
                }

                host.attackCollection.Add(vo);
            }

            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
