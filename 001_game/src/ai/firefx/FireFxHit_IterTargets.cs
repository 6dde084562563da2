/*
 * Behavior-tree skill action that turns the targets gathered in input.newTargets into HitRunner
 * instances and hits them. OnStart marks the context RUNING. Each OnUpdate while running builds
 * one runner per active target, then calls OnHit on all of them. In Once mode the context then
 * becomes FAILURE, which is reported as Success; in Keep mode it stays RUNING, OnUpdate returns
 * Failure and the hits repeat on every tick.
 */
using game.mono.range;
using game.ai.entity;
using pure.stateMachine;
using pure.utils.memory;
using pure.assetdb;
using pure.database.tree;
using pure.behavior;
using game.ai.entity.handler.dnf;
using game.ai.machine.vo;
using System.ComponentModel;
using game.mono.data;
using pure.utils.mathTools;
using UnityEngine;
using pure.utils.timeScale;
using pure.utils.tween;


namespace game.ai.firefx
{
    [Tree("fx:hit_iterator_targets", ScriptUsage.Skill)]
    public sealed class FireFxHit_IterTargets : FirefxAction
    {
        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var context = GetContext<DefaultContext>(input);
            context.status = CompStatus.RUNING; // 做了掉落了才设为成功吧
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            var context = GetContext<DefaultContext>(input);

            if (context.status == CompStatus.RUNING)
            {
                using var _x = new RecycleListVO<HitRunner>();
                var con = _x.list;
                var te  = input.newTargets;
                // hitCount counts every entry, including null or inactive ones that get no runner.
                input.hitCount = te.Count;
                for (int i = 0; i < te.Count; i++)
                {
                    var m = te[i];
                    if (m != null && m.active)
                    {
                        // Set before each runner is built, so after the loop it holds the index of
                        // the last active target.
                        input.hitIndex = i;
                        con.Add(new HitRunner(this).SetFly(hitFly, hitPower).SetStun(stun,flyStun)
                           .SetTarget(input.host, m).SetInput(input, output).SetForceFight(true));
                    }
                }
                // Every runner is built before any OnHit call is made.
                for (int i = 0; i < con.Count; i++)
                {
                    con[i].OnHit();
                }

                if (mode == Mode.Once)
                {
                    context.status = CompStatus.FAILURE;
                }
            }

            if (context.status != CompStatus.FAILURE) return BehaviorStatus.Failure;
            return BehaviorStatus.Success;
        }

        public bool       hitFly   = false;
        public float      hitPower;
        public float      stun     = 0;
        public float      flyStun  = 0;
        public Mode       mode;

        public enum Mode
        {
            [Description("检测一次")]
            Once,

            [Description("持续检测")]
            Keep
        }
    }
}
