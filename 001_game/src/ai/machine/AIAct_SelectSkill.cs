/*
 * Picks a skill for an entity against one of its targets and queues it as an attack, keeping an
 * attack-idle action tree running until a skill is available. OnStart resolves the target, resets
 * the animator's RandomMode and clears queued attacks, then tries a skill at once. If no skill is
 * returned, it starts the idle tree and stays running. Each OnUpdate retries the skill first and
 * ticks the idle tree only when that fails, so a skill found on any tick ends the action as
 * complete. The per-run Context holds the chosen target and the idle tree runner.
 */
using game.ai.entity;
using game.ai.machine.vo;
using game.ai.scenetree;
using game.lua;
using game.mono.data;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.utils.animation;

namespace game.ai.machine
{
    //行为.选取技能
    [CpxAction("ai:selectSkill")]
    public class AIAct_SelectSkill : CpxAction
    {
        //目标
        public TargetType target;

        #region 逻辑

        /// <summary>
        /// 开始攻击
        /// </summary>
        private static bool tryget_skill(Context ctx, IModelEntity model)
        {
            // Entities whose data is not Aux_Npc report -1 as the attack enter time.
            var enterTime = (model.data as Aux_Npc)?.attackEnterTime ?? -1;
            var en = ctx.target;
            if (BridgeSkillUtils.TryGetSkill(new SkillRetrieverInfo
            {
                entityId = model.id,
                targetId = en.id,
                enterAttackTime = enterTime,
                distance = model.DistanceTo(en)
            }, out AttackVO vo))
            {
                // A found skill is aimed at the target's position at this moment and pushed onto
                // the attack collection; returning true is what lets the callers mark the action
                // complete.
                vo.target = en;
                vo.position = en.position;
                vo.type = FireLocation.Target;
                model.attackCollection.Add(vo);
                return true;
            }

            return false;
        }

        private static void tryget_tree(IModelEntity model, out SceneActRunner_Normal runner)
        {
            runner = null;

            // runner stays null when the entity has no AttackIdle action in the Normal phase, or
            // when that action has no root.
            if (model.actionCollection.TryGet(ActionType.AttackIdle, ActionPhase.Normal,
                    out var source))
            {
                var root = source.root;
                if (root != null)
                {
                    runner = new SceneActRunner_Normal(root);
                    runner.SetEntity(model);
                    runner.Enter();
                }
            }
        }

        private static void move_next(Context ctx, CpxInput input)
        {
            var model = input.GetEntity<IModelEntity>();

            if (ctx.status != CompStatus.RUNING)
            {
                return;
            }

            //检测动作树中的攻击到能
            if (tryget_skill(ctx, model))
            {
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            // A finished idle tree is exited and a fresh one started, so the idle behaviour loops
            // for as long as no skill is found.
            if (ctx.runner != null)
            {
                ctx.runner.Tick(input.now);
                if (ctx.runner.Done)
                {
                    ctx.clear_tree();
                    //执行空闲
                    tryget_tree(model, out ctx.runner);
                }
            }
            else if (model.data is Aux_Npc)
            {
                // Without an idle tree, NPCs still keep facing the target between skill retries.
                model.LookAt(ctx.target);
            }
        }

        #endregion

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            var model = input.GetEntity<IModelEntity>();

            //强制停止移动动作
            new AnimatorSetJob().SetInt(model, AnimatorType.RandomMode, 0);

            model.attackCollection.Clear();

            // If the configured target slot is empty, the action fails without queuing an attack
            // or starting a tree.
            var en = model.targets.Get(target);
            if (en == null)
            {
                ctx.status = CompStatus.FAILURE;
                return;
            }

            ctx.target = en;
            if (tryget_skill(ctx, model))
            {
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            tryget_tree(model, out ctx.runner);
            ctx.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            move_next(ctx, input);
            return ctx.status.Get();
        }

        #region ctx

        private sealed class Context : RpxContext
        {
            internal SceneActRunner_Normal runner;
            internal IModelEntity target;


            internal void clear_tree()
            {
                if (runner != null)
                {
                    runner.Exit();
                    runner = null;
                }
            }

            protected override void Clean()
            {
                clear_tree();
                target = null;
            }
        }

        #endregion
    }
}
