/*
 * Iterator node over alarm messages addressed to the host. It collects alarm messages from the
 * message manager and the input's extra list and orders them nearest caller first. It then runs
 * the child nodes on each one in turn, with the message placed in input.message. The first message
 * a child succeeds on is marked Accept, and every later valid message is marked Deny, so a host
 * takes at most one alarm per evaluation.
 */
using game.ai.personality.core;
using game.ai.personality.message;
using pure.behavior;
using pure.database;
using pure.database.tree;
using System;

namespace game.ai.personality.each
{
    /// <summary>
    /// 遍历alarm消息
    /// </summary>
    [TreeAttribute("person:iterAlarmMessage")]
    public class Personality_IterAlarmMessage : PersonalityBase
    {
        /// <summary>
        /// Shared by every instance; pos is set to the host position before each sort.
        /// </summary>
        private static readonly MessageComparer s_compare = new MessageComparer();
        protected override void OnStart(PersonalityInput input, PersonalityOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            ctx.status = CompStatus.COMPLETE;
        }
        protected override BehaviorStatus OnUpdate(PersonalityInput input, PersonalityOutput output)
        {
            using (pure.utils.memory.RecycleListVO<Message_Alarm> holder = new pure.utils.memory.RecycleListVO<Message_Alarm>())
            {
                var list = holder.list;
                MessageManager.ToList(list, input.extraMessage);

                // Sorting is skipped for zero or one message. The comparer puts null callers last.
                if (list.Count > 1)
                {
                    s_compare.pos = input.host.position;
                    list.Sort(s_compare);
                }

                bool has_task = false;
                for (int i = 0; i < list.Count; i++)
                {
                    var msg = list[i];
                    // Messages skipped here keep whatever status they already had.
                    if (msg.caller == null)
                        continue;
                    if (!msg.caller.active)
                        continue;
                    if (msg.receiver != input.host)
                        continue;
                    // Once a task is found, later valid alarms are denied without running the
                    // children.
                    if (has_task)
                    {
                        msg.status = MessageEvent.Status.Deny;
                        continue;
                    }

                    input.message = msg;
                    // Children are tried in order and the first Success stops the loop. If all of
                    // them fail, the message is denied and the next one is tried.
                    for (int j = 0; j < numChildren; j++)
                    {
                        var bt = GetChildAt(j);
                        var state = bt.Update(input, output);
                        if (state != BehaviorStatus.Success)
                            continue;
                        has_task = true;
                        break;
                    }
                    msg.status = has_task ? MessageEvent.Status.Accept : MessageEvent.Status.Deny;
                }
                return has_task ? BehaviorStatus.Success : BehaviorStatus.Failure;
            }
        }

        class MessageComparer : pure.database.ArrayObjectComparer<Message_Alarm>
        {
            internal UnityEngine.Vector3 pos;
            protected override int CompareUnit(Message_Alarm x, Message_Alarm y)
            {
                if (x.caller == null)
                    return 1;
                if (y.caller == null)
                    return -1;
                // Squared distances are enough for ordering: with callers 2 and 5 units away, 4 <
                // 25 puts the first ahead.
                if ((x.caller.position - pos).sqrMagnitude < (y.caller.position - pos).sqrMagnitude)
                    return -1;
                return 1;
            }
        }
    }
}
