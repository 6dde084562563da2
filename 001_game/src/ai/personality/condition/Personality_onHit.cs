/*
 * Condition node that detects whether the host has just been hit. It gathers attack messages from
 * the published events and the input's extra list. It keeps those where another entity hit the
 * host and both sides are usable, orders them by the attacker's distance to the host, and puts the
 * first one into input.message. Later nodes, such as the attack action, then read sideA as the
 * attacker to respond to.
 */
using game.ai.entity;
using game.ai.personality.core;
using game.ai.personality.message;
using pure.behavior;
using pure.database;
using pure.database.tree;
using pure.stateMachine;
using pure.utils.memory;

namespace game.ai.personality.condition
{
    [TreeAttribute("person:onHit")]
    public class Personality_OnHit : PersonalityBase
    {
        /// <summary>
        /// Shared by every instance; pos is set from the host just before each sort.
        /// </summary>
        private static readonly message_comparer s_comparer = new message_comparer();

        /// <summary>
        /// An entity counts as active only if it exists, has data, is not disposed and has its
        /// active flag set.
        /// </summary>
        static bool is_active(IModelEntity en)
        {
            if (en == null)
                return false;
            if (en.data == null)
                return false;
            if (en.isDisposed)
                return false;
            if (!en.active)
                return false;
            return true;
        }

        /// <summary>
        /// Beyond being active, the entity must not be locked, attacking or dead.
        /// </summary>
        static bool is_valid(IModelEntity en)
        {
            if (!is_active(en))
                return false;
            var mode = en.mode;
            if (mode == game.mono.data.ActionMode.Locked || mode == game.mono.data.ActionMode.Locked
                || mode == game.mono.data.ActionMode.Attack || mode == game.mono.data.ActionMode.Attack
                || mode == game.mono.data.ActionMode.Dead)
                return false;
            return true;
        }

        /// <summary>
        /// Non-NPC entities always qualify; NPC entities qualify only when their npcType includes
        /// the Npc flag.
        /// </summary>
        static bool is_valid_attacker(IModelEntity en)
        {
            if (!is_active(en))
                return false;
            if ((en.entityType & EntityType.Npc) == 0)
                return true;
            return (en.npcType & NpcType.Npc) != 0;
        }
        static Message_Attack get_message(PersonalityInput input)
        {
            // The list comes from a pool and is handed back when the using block ends, so only the
            // chosen element leaves this method.
            using (pure.utils.memory.RecycleListVO<Message_Attack> holder = new pure.utils.memory.RecycleListVO<Message_Attack>())
            {
                var host = input.host;
                var list = holder.list;
                MessageManager.ToList(list, input.extraMessage);

                // Walks backwards so that RemoveAt does not shift entries that are still to be
                // checked.
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    var msg = list[i];
                    var atk = msg.sideA;
                    var vic = msg.sideB;
                    if (atk == host)
                    {
                        list.RemoveAt(i);
                        continue;
                    }
                    if (vic != host)
                    {
                        list.RemoveAt(i);
                        continue;
                    }
                    if (!is_valid(atk) || !is_valid(vic))
                    {
                        list.RemoveAt(i);
                        continue;
                    }
                    if (!is_valid_attacker(atk))
                    {
                        list.RemoveAt(i);
                        continue;
                    }
                }

                if (list.Count == 0)
                    return null;

                // Nearest attacker first. For attackers 3 and 4 units away the comparer weighs 9
                // against 16, so the nearer one sorts ahead.
                if (list.Count > 1)
                {
                    s_comparer.pos = host.position;
                    list.Sort(s_comparer);
                }

                Message_Attack task = null;
                for (int i = 0; i < list.Count; i++)
                {
                    var atk = list[i].sideA;
                    var vic = list[i].sideB;
                    // Repeats the filter on the sorted list and takes the first match; a null
                    // result means no usable hit.
                    if (atk != host && vic == host && is_valid(atk) && is_valid(vic))
                    {
                        task = list[i];
                        break;
                    }
                }
                return task;
            }
        }

        protected override void OnStart(PersonalityInput input, PersonalityOutput output)
        {
        }

        protected override BehaviorStatus OnUpdate(PersonalityInput input, PersonalityOutput output)
        {
            var msg = get_message(input);
            if (msg != null)
            {
                // Storing the message on the input lets the following nodes see who hit the host.
                input.message = msg;
                return BehaviorStatus.Success;
            }
            else
                return BehaviorStatus.Failure;
        }

        class message_comparer : pure.database.ArrayObjectComparer<Message_Attack>
        {
            internal UnityEngine.Vector3 pos;
            protected override int CompareUnit(Message_Attack x, Message_Attack y)
            {
                // Squared distances keep the order of real distances without a square root. Equal
                // distances return 1, not 0.
                if ((x.sideA.position - pos).sqrMagnitude < (y.sideA.position - pos).sqrMagnitude)
                    return -1;
                return 1;
            }
        }
    }
}
