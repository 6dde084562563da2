/*
 * Fires a skill at the bullet's current position. OnStart obtains a temporary AttackVO for skillId
 * and targets it at the bullet's position instead of an entity. It then starts an AttackRunner
 * held by the Context. OnUpdate ticks that runner until it reports Done, then disposes it and
 * succeeds. If no VO is obtained, the action succeeds without running anything.
 */
#pragma warning disable 0108

using game.ai.machine;
using game.ai.machine.vo;
using game.lua;
using game.mono.range;
using game.physic;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using UnityEngine;

namespace game.ai.firefx
{
    [TreeAttribute("fxb:createTrap", ScriptUsage.NIL)]
    public sealed class BulletAct_CreateTrap : BulletAction
    {
        public int skillId;

        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var context = GetContext<Context>(input);
            // Status starts as COMPLETE so that a failed lookup finishes the action. Context.Start
            // switches it to RUNING only when a runner is actually started.
            context.status = CompStatus.COMPLETE;

            if (BridgeSkillUtils.GetOrCreateTempSkill(skillId, out var vo))
            {
                // The target is cleared and AssignPosition is set, so the skill is aimed at the
                // stored position rather than at an entity.
                vo.target = null;
                vo.position = input.bullet.position;
                vo.type = FireLocation.AssignPosition;

                context.Start(input, vo);
            }
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            var context = GetContext<Context>(input);

            if (context.status == CompStatus.RUNING)
            {
                context.Tick(input.now);
            }

            return context.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
        }

        class Context : BTContext
        {
            AttackRunner _runner;

            internal void Start(FireFxInput input, AttackVO vo)
            {
                var runner = new AttackRunner();
                runner
                    .SetVO(vo)
                    .SetEntity(input.ctrl.host)
                    .Enter();

                _runner = runner;
                // The runner receives the same potential-target list object as the input.
                runner.potentionTargets = input.potentialTargets;

                status = CompStatus.RUNING;
            }

            /// <summary>
            /// The runner is disposed and then nulled, so a later clear, for example from Clean
            /// after completion, does nothing a second time.
            /// </summary>
            private void clear()
            {
                if (_runner != null)
                {
                    _runner.Dispose();
                    _runner = null;
                }
            }

            /// <summary>
            /// While a runner exists it is ticked. Once it reports Done it is disposed and the
            /// context is marked COMPLETE, which makes OnUpdate return Success.
            /// </summary>
            internal void Tick(double now)
            {
                if (_runner != null)
                {
                    _runner.Tick(now);
                    if (_runner.Done)
                    {
                        clear();
                        status = CompStatus.COMPLETE;
                    }
                }
            }

            protected override void Clean()
            {
                base.Clean();
                // Disposes a runner that is still active when the context is cleaned.
                clear();
            }
        }
    }
}
