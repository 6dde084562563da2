/*
 * Iterator node over attacks between other entities that the host can see. It gathers attack
 * messages and orders them by the victim's distance to the host. It skips messages in which the
 * host is either side, and those whose victim the host cannot see. It then runs the children with
 * each remaining message in input.message until one succeeds.
 */
using game.ai.personality.core;
using game.ai.personality.message;
using pure.behavior;
using pure.database;
using pure.database.tree;
using pure.utils.memory;
using System;

namespace game.ai.personality.each
{
    /// <summary>
    /// 遍历 攻击 消息
    /// </summary>
    [TreeAttribute("person:iterAttackMessage")]
    public class Personality_IterAttackMessage : PersonalityBase
    {
        private static readonly MessageComparer s_comparer = new MessageComparer();
        protected override void OnStart(PersonalityInput input, PersonalityOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(PersonalityInput input, PersonalityOutput output)
        {
            using (RecycleListVO<Message_Attack> holder = new RecycleListVO<Message_Attack>())
            {
                var list = holder.list;
                MessageManager.ToList(list, input.extraMessage);

                if (list.Count > 1)
                {
                    s_comparer.pos = input.host.position;
                    list.Sort(s_comparer);
                }

                // The host's data must be an Aux_Npc, because its sight is used for every message.
                var npc = input.npc;
                for (int i = 0; i < list.Count; i++)
                {
                    var ev = list[i];
                    if (ev.sideA == input.host || ev.sideB == input.host)
                        continue;
                    // Visibility is tested on sideB, the victim, not on the attacker.
                    if (!npc.sight.InSight(input.host, ev.sideB, game.mono.range.SightWork.CanSee))
                        continue;
                    input.message = ev;
                    for (int j = 0; j < numChildren; j++)
                    {
                        var bt = GetChildAt(j);
                        var state = bt.Update(input, output);
                        // Returns at the first child success, leaving input.message set to that
                        // event. On failure, input.message keeps the last event tried.
                        if (state == BehaviorStatus.Success)
                            return state;
                    }
                }
                return BehaviorStatus.Failure;
            }
        }

        class MessageComparer : pure.database.ArrayObjectComparer<Message_Attack>
        {
            internal UnityEngine.Vector3 pos;
            protected override int CompareUnit(Message_Attack a, Message_Attack b)
            {
                // The message whose victim is nearer the host sorts first.
                if ((a.sideB.position - pos).sqrMagnitude < (b.sideB.position - pos).sqrMagnitude)
                    return -1;
                return 1;
            }
        }
    }
}
