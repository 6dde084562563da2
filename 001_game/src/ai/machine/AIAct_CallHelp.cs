/*
 * Runs an NPC's call-for-help task. On start it takes the NPC's pending NpcTask_CallHelp and may
 * first play a CallHelp scene act. It then sends a Message_Help to each active, idle NPC inside
 * the NPC's CallHelp range. OnUpdate ticks the scene act and watches the sent messages. Once no
 * message is still Idle, the NPC's next task becomes the task's investigate source and the action
 * completes. All per-run state lives in the Context, and Clean exits any scene act still playing.
 */
using System;
using System.Collections.Generic;
using game.ai.entity;
using game.ai.personality.message;
using game.ai.personality.task;
using game.ai.scenetree;
using game.manager;
using game.mono.data;
using game.mono.range;
using game.physic;
using pure.behavior;
using pure.database.tree;
using pure.physic;
using pure.stateMachine.machine;
using pure.utils.memory;
using UnityEngine;

namespace game.ai.machine
{
    [CpxAction("ai:callHelp")]
    public sealed class AIAct_CallHelp : CpxAction
    {
        /// <summary>
        /// Throws if the entity's data is not an Aux_Npc or its pending task is not a call-help
        /// task, so both are preconditions for using this action.
        /// </summary>
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            Context ctx = GetContext<Context>(input);
            IModelEntity model = input.GetEntity<IModelEntity>();
            ctx.npc = model.data as Aux_Npc;
            if (ctx.npc == null)
            {
                throw new Exception(model.name + " Aux_Npc Lost");
            }
            ctx.task = ctx.npc.nextTask as NpcTask_CallHelp;
            if (ctx.task == null)
            {
                throw new Exception("call help task lost");
            }
            // sceneAct 优先
            if (model.actionCollection.TryGet(ActionType.CallHelp, ActionPhase.Normal, out ctx.action)
                && ctx.action.root != null)
            {
                SceneActRoot root = ctx.action.root;
                if (root == null)
                {
                    throw new Exception("scene act tree lost");
                }
                // When a CallHelp scene act exists, it plays first and help is only requested once
                // it completes; with nobody idle to ask, the listener hands over to investigating.
                ctx.runner = new SceneActRunner_Normal(root);
                // While the scene act plays, messages stays null, so movenext only ticks this
                // runner until its completion listener fires.
                ctx.runner.SetEntity(model);
                ctx.runner.completeEvent.AddListener(_ =>
                {
                    // The runner is exited and dropped before help is sent, so later ticks no
                    // longer drive the finished act.
                    remove_tree(ctx);
                    if (!call_help(ctx, model))
                    {
                        goto_investigate(ctx, model);
                    }
                });
                ctx.runner.Enter();
                // RUNING keeps OnUpdate ticking the scene act runner; the listener later either
                // leaves it running on the sent messages or completes it through goto_investigate.
                ctx.status = CompStatus.RUNING;
            }
            else if (call_help(ctx, model))
            {
                ctx.status = CompStatus.RUNING;
            }
            else
            {
                goto_investigate(ctx, model);
            }
        }

        private static void remove_tree(Context ctx)
        {
            if (ctx.runner != null)
            {
                ctx.runner.Exit();
                ctx.runner = null;
            }
        }

        /// <summary>
        /// Each update advances the shared Context and reports its status, which becomes COMPLETE
        /// only through goto_investigate.
        /// </summary>
        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            Context ctx = GetContext<Context>(input);
            IModelEntity model = input.GetEntity<IModelEntity>();
            movenext(ctx, model, input.now);
            return ctx.status.Get();
        }

        /// <summary>
        /// The reply does not change the outcome: whether helpers accept or deny, the caller moves
        /// on to investigating. For example, with statuses Accept, Idle and Deny it keeps waiting;
        /// when the Idle one changes, it switches.
        /// </summary>
        private static void movenext(Context ctx, IModelEntity model, double now)
        {
            if (ctx.status != CompStatus.RUNING)
            {
                return;
            }
            if (ctx.runner != null)
            {
                ctx.runner.Tick(now);
            }
            if (ctx.messages == null)
            {
                return;
            }
            // messages is only assigned when at least one receiver was found, so this loop never
            // sees an empty array.
            bool done = true;
            foreach (Message_Help msg in ctx.messages)
            {
                if (msg.status == MessageEvent.Status.Idle)
                {
                    done = false;
                    break;
                }
            }
            if (done)
            {
                goto_investigate(ctx, model);
            }
        }

        /// <summary>
        /// 发求救消息 求救范围内站着空闲Npc就算成功
        /// </summary>
        private static bool call_help(Context ctx, IModelEntity model)
        {
            // Clearing first means a failed search leaves messages null and the method returns
            // false.
            ctx.messages = null;
            IAoi aoi = SceneCenter.aoi;
            if (aoi == null)
            {
                return false;
            }
            using RecycleListVO<IModelEntity> wrapper = new RecycleListVO<IModelEntity>();
            List<IModelEntity> result = wrapper.list;
            // A missing CallHelp range is treated as a configuration error and throws, but only
            // when the AOI exists.
            if (!ctx.npc.TryGetRange(NpcRangeUsage.CallHelp, out Range_Npc range))
            {
                throw new Exception("no callhelp range setting found");
            }
            // The quadtree rectangle is a coarse search; aoi_filter then applies the exact range
            // test and the idle-NPC checks.
            aoi.GetObjectInArea(range.GetQTreeDetectRect(model.position), result,
                new aoi_filter(model, range));
            if (result.Count > 0)
            {
                Message_Help[] list = new Message_Help[result.Count];
                NpcTask_CallHelp task = ctx.task;
                for (int i = 0; i < list.Length; i++)
                {
                    Message_Help message = new Message_Help
                    {
                        caller = model,
                        receiver = result[i],
                        wanted = task.wanted
                    };
                    list[i] = message;
                    // Each message is notified as soon as it is built, so receivers can answer
                    // before the whole list is stored.
                    message.Notify();
                }
                ctx.messages = list;
            }
            return ctx.messages != null;
        }

        /// <summary>
        /// Hands control to the call-help task's source investigate task, and sets the entity's
        /// mode to that task's type so its behaviour switches.
        /// </summary>
        private static void goto_investigate(Context ctx, IModelEntity model)
        {
            NpcTask_Investigate task = ctx.task.source;
            ctx.npc.nextTask = task;
            model.mode = task.type;
            ctx.status = CompStatus.COMPLETE;
        }

        /// <summary>
        /// 呼救搜索范围过滤
        /// </summary>
        private struct aoi_filter : IAOIPredicator<IModelEntity>
        {
            private IModelEntity _me;
            private Range_Npc _range;

            internal aoi_filter(IModelEntity me, Range_Npc range)
            {
                _me = me;
                _range = range;
            }

            /// <summary>
            /// A candidate must be active and not the caller. It must have the Npc flag set in its
            /// entity type and be in Idle or IdleSelected mode. Finally, it must be within the
            /// range measured from the caller's position.
            /// </summary>
            public bool Check(IModelEntity en)
            {
                if (!en.active || en == _me)
                {
                    return false;
                }
                if ((en.entityType & EntityType.Npc) == 0)
                {
                    return false;
                }
                if (en.mode != ActionMode.Idle && en.mode != ActionMode.IdleSelected)
                {
                    return false;
                }
                return _range.InRange(en.position, _me.position);
            }
        }

        /// <summary>
        /// Holds one run's state; npc is not reset in Clean, while the others are.
        /// </summary>
        private sealed class Context : RpxContext
        {
            internal Aux_Npc npc;
            internal NpcTask_CallHelp task;
            internal Message_Help[] messages;
            internal SourceScene action;
            internal SceneActRunner_Normal runner;

            /// <summary>
            /// Exiting the runner here stops a scene act that is still playing when the action is
            /// interrupted.
            /// </summary>
            protected override void Clean()
            {
                if (runner != null)
                {
                    runner.Exit();
                    runner = null;
                }
                messages = null;
                task = null;
                action = null;
            }
        }
    }
}
