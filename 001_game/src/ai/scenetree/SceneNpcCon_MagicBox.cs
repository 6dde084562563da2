/*
 * Polls a Lua bridge function once per second to ask whether an NPC's magic box can be opened, and
 * switches the NPC's animation when the answer changes. OnStart binds the per-run Context to the
 * host entity and to the box settings taken from the host's NPC data. OnUpdate passes the current
 * time to Context.Update and never finishes the node. The Lua function is cached in a static field
 * that every instance and context shares.
 */
namespace game.ai.scenetree
{
    using game.ai.entity;
    using game.lua;
    using game.mono.data.npc;
    using pure.behavior;
    using pure.database.tree;
    using pure.lua;
    using pure.utils.animation;
    using System;
    using XLua;

    [TreeAttribute("scene:check_magic_box")]
    public sealed class SceneNpcCon_MagicBox : SceneActBase
    {
        /// <summary>
        /// Shared by all instances and contexts. It is looked up the first time Update polls after
        /// Lua is initialised, then reused.
        /// </summary>
        private static LuaFunction call;
        private const string RP_MAGIC_BOX = "redpoint_magicbox";
        private const string CAN_OPEN = "canOpen";

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            Context context = base.GetContext<Context>(input);
            // Set to running before the data checks, so a host without NPC data or magic-box data
            // still keeps the node running. Update then skips the Lua call because _box stays
            // null.
            context.status = CompStatus.RUNING;
            Aux_Npc data = input.host.data as Aux_Npc;
            if (data != null)
            {
                NpcFuncMagicBox_Dll item = data.GetExtraData<NpcFuncMagicBox_Dll>();
                if (item != null)
                {
                    context.Start(input.host, item);
                }
            }
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            base.GetContext<Context>(input).Update(input.now);
            // The node never completes on its own and keeps polling for as long as the tree ticks
            // it.
            return BehaviorStatus.Running;
        }

        private class Context : BTContext
        {
            /// <summary>
            /// Starts true, so a first answer of true plays nothing. Only a change in the answer
            /// triggers an animation.
            /// </summary>
            private bool _canOpen = true;
            private NpcFuncMagicBox_Dll _box;
            /// <summary>
            /// Starts at zero, so the first poll happens once now reaches 1.0. For example, now 0.4
            /// skips, now 1.2 polls and stores 1.2, and the next poll comes at 2.2 or later.
            /// </summary>
            private double _prevTime;
            private game.ai.entity.IModelEntity _entity;

            internal void Start(game.ai.entity.IModelEntity en, NpcFuncMagicBox_Dll set)
            {
                this._box = set;
                this._entity = en;
            }

            internal void Update(double now)
            {
                if ((now - this._prevTime) >= 1.0)
                {
                    this._prevTime = now;
                    bool canOpen;
                    if ((SceneNpcCon_MagicBox.call == null) && LuaManager.inited)
                    {
                        LuaManager.TryGet("BridgeDataManager", out LuaTable table);
                        SceneNpcCon_MagicBox.call = table.Get<LuaFunction>("callRedpoint");
                    }
                    if ((SceneNpcCon_MagicBox.call != null) && (this._box != null))
                    {
                        // Passes the red-point key, the query name and the box type to Lua, which
                        // returns whether the box can be opened.
                        canOpen = SceneNpcCon_MagicBox.call.Func<string, string, int, bool>(RP_MAGIC_BOX, CAN_OPEN, this._box.type);
                        if (canOpen != this._canOpen)
                        {
                            this._canOpen = canOpen;
                            if (canOpen)
                            {
                                // The box has become openable, so its rebirth animation plays on
                                // the entity.
                                this._box.rebirth.Play(this._entity);
                            }
                            else
                            {
                                // The box has become unopenable, so the entity's IsDead animator
                                // flag is set.
                                AnimatorSetJob job = default(AnimatorSetJob);
                                job.SetBool(this._entity, AnimatorType.IsDead, true);
                            }
                        }
                    }
                }
            }
        }
    }
}
