/*
 * Iterator node over help requests sent to the host. It gathers help messages and orders them so
 * that requests with a caller come before those without, nearer callers first. It then lets the
 * children decide. Every valid request is first marked Deny; the first one a child succeeds on is
 * changed to Accept and the search stops, so at most one request is accepted per evaluation.
 */
using game.ai.personality.core;
using game.ai.personality.message;
using pure.behavior;
using pure.database;
using pure.database.tree;
using System;
using System.Collections.Generic;

namespace game.ai.personality.each
{
    /// <summary>
    /// 遍历help消息
    /// </summary>
    [TreeAttribute("person:iterHelpMessage")]
    public class Personality_IterHelpMessage : PersonalityBase
    {
        private static readonly MessageComparer s_compare = new MessageComparer();
        protected override void OnStart(PersonalityInput input, PersonalityOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            ctx.status = CompStatus.COMPLETE;
        }
        protected override BehaviorStatus OnUpdate(PersonalityInput input, PersonalityOutput output)
        {
            using (pure.utils.memory.RecycleListVO<Message_Help> holder = new pure.utils.memory.RecycleListVO<Message_Help>())
            {
                var list = holder.list;
                MessageManager.ToList(list, input.extraMessage);

                if (list.Count > 1)
                {
                    s_compare.pos = input.host.position;
                    list.Sort(s_compare);
                }
                return IterTargets(list, input, output) ? BehaviorStatus.Success : BehaviorStatus.Failure;
            }
        }

        /// <summary>
        /// A request is valid when its caller exists and is active and the host is its receiver.
        /// Both passes use the same test.
        /// </summary>
        bool IterTargets(IList<Message_Help> arr, PersonalityInput input, PersonalityOutput output)
        {
            for (int i = 0; i < arr.Count; i++) 
            {
                var item = arr[i];
                if (item.caller == null) 
                    continue;
                if (!item.caller.active)
                    continue;
                if (item.receiver != input.host)
                    continue;
                // Denying up front means that requests never reached, or rejected by every child,
                // end up denied.
                item.status = MessageEvent.Status.Deny;
            }

            for (int i = 0; i < arr.Count; i++)
            {
                var item = arr[i];
                if (item.caller == null)
                    continue;
                if (!item.caller.active)
                    continue;
                if (item.receiver != input.host)
                    continue;

                // The request being tried reaches the children through input.message and stays
                // there after the loop.
                input.message = item;
                for (int j = 0; j < numChildren; j++)
                {
                    var bt = GetChildAt(j);
                    var state = bt.Update(input, output);
                    if (state != BehaviorStatus.Success)
                        continue;
                    item.status = MessageEvent.Status.Accept;
                    return true;
                }
            }

            return false;
        }

        class MessageComparer : pure.database.ArrayObjectComparer<Message_Help>
        {
            internal UnityEngine.Vector3 pos;
            protected override int CompareUnit(Message_Help x, Message_Help y)
            {
                // Two null callers compare equal, and a null caller sorts after any real one.
                if (x.caller == null)
                    return y.caller == null ? 0 : 1;
                if (y.caller == null)
                    return -1;
                // Equal distances return 1.
                if ((x.caller.position - pos).sqrMagnitude < (y.caller.position - pos).sqrMagnitude)
                    return -1;
                return 1;
            }
        }

    }
}
