/*
 * Behavior-tree fire action that knocks the current target back or up, with a velocity taken from
 * the hit power left over after the target's weight. OnStart first ends the fight state through
 * output, then computes power from the ground settings and weight from physics, anti-hit and buff
 * cuts. It stops when get_powerlength rejects the pair. Otherwise it fills the hit info as a punch
 * and builds a velocity from the air or ground angle, rotated by the host's orientation. OnStart
 * always leaves the context at FAILURE, which OnUpdate reports as Success.
 */
using pure.utils.mathTools;
using UnityEngine;
using pure.assetdb;
using pure.utils.timeScale;
using pure.utils.tween;
using game.ai.entity;
using game.ai.entity.handler.dnf;
using game.ai.machine.vo;
using pure.database.tree;
using game.mono.data;
using game.mono.range;
using pure.behavior;
using pure.stateMachine;
using pure.utils.memory;
using System;

using System.Linq;
using game.lua;
namespace game.ai.firefx
{
    [Tree("fx:hit_punch", ScriptUsage.Fire)]
    public sealed class FireFxHit_HitPunch : FirefxAction
    {
        #region 配置

        // 击飞时间
        public float moveDurationH = 0.5f;

        // 用于计算免疫抗性：目标是否会打断法术
        public BuffPropertySource powerSource;

        public PunchPower ground;
        public PunchPower air;
        public bool       fly;

        // 受击的buff, 用于移除目标的特殊状态
        public int collideBuffId;


        // 最大冲击击飞目标的反向偏移量, 0 = 不偏, 2 << 13 允许的最大偏移值
        // ignoreAnimInterval 说明请参考 Aux_Data.ignoreAnimInterval
        public int   maxAngles;
        public float ignoreAnimInterval;

        #endregion

        /// <summary>
        /// Returns the surplus p - w, or -1 on any refusal. Refusals are: weight above power; an
        /// absent, inactive, dead, executing or inactivated target; missing data; a fly punch on a
        /// target that cannot be knocked into the air; a push on one that cannot be pushed; or a
        /// surplus under 0.001.
        /// </summary>
        private float get_powerlength(IModelEntity target, float p, float w)
        {
            if (w > p) return -1;
            if (target == null) return -1;
            if (!target.active) return -1;
            if (target.mode == ActionMode.Dead
                || target.mode == ActionMode.Execute || target.mode == ActionMode.InActivate)
                return -1; // 死亡的不能被击飞
            var ai = target.data;
            if (ai == null) return -1;
            if (fly)
            {
                if (!ai.canHitFly) return -1;
            } else
            {
                if (!ai.canPush) return -1;
            }

            // Example: p 10 and w 4 give 6, while p 4.0005 and w 4 leave a surplus below the
            // floor, so the result is -1.
            var l = p - w;
            if (l < 0.001f) return -1;
            return l;
        }

        private float get_power(FireFxInput input, FireFxOutput output, PunchPower power)
        {
            float p = 0;
            if ((powerSource & BuffPropertySource.Self) != 0) p += power.power;
            if ((powerSource & BuffPropertySource.Buff) != 0) p += input.fxSource.getBuffProperty((int)BuffProperty.HitPower);
            return p + output.hitPowerAdded;
        }

        /// <summary>
        /// Example: weight 5 plus anti-hit 3 is 8, a CutWeight of 2 makes it 6, and a nonzero
        /// CutWeightTo of 10 then replaces it with 10. Buff values are truncated to int, and the
        /// result never drops below 1.
        /// </summary>
        private static float get_weight(IModelEntity target, FireFxInput input)
        {
            // Reads target without a null check; the caller skips this for a null currentTarget
            // so get_powerlength can reject it.
            float weight = target.physic.weight + target.antiHit.Get();

            var vo = input.fxSource;

            int w = (int)vo.getBuffProperty((int)BuffProperty.CutWeight);
            if (w != 0) weight -= w;

            w = (int)vo.getBuffProperty((int)BuffProperty.CutWeightTo);
            if (w != 0) weight = w;

            if (weight < 1) weight = 1;

            return weight;
        }

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var context = GetContext<DefaultContext>(input);
            var en = input.currentTarget;
            // This runs before any validity check, so it also happens when the target is null or
            // is rejected later.
            output.EndFight(input, en);
            context.status = CompStatus.FAILURE; // 做了掉落了才设为成功吧


            // 计算打破抗性后，需要的冲量（能量）
            float power = get_power(input, output, ground);
            float weight = en != null ? get_weight(en, input) : 0;

            // 用能量计算需要跑多远
            float need = get_powerlength(en, power, weight);
            if (need < 0) return;

            // The ground maxPower caps the surplus, which is used as speed only for grounded
            // targets.
            need = Math.Min(need, ground.maxPower);


            var inf = output.hitInfo ?? new HitInfo();
            output.hitInfo = inf.SetInfoType(HitInfoType.Punch)
                                .SetAttacker(input.host)
                                .SetSelf(en)
                                .SetStun(1f,1f)
                                .SetPush(0f, collideBuffId);


            // 判断一下朝向，增强朝屏幕方向的表现
            var src = HitSource.Hit;
            src |= HitSource.Move;
            if (fly) src |= HitSource.Fly;

            // The chosen settings are stored on the hit info and decide the launch angle.
            var pow = inf.power = en.hitCollection.onAir ? air : ground;
            // 打击落地了
            Vector3 angle = new Vector3(0, pow.angle.y, pow.angle.x), calc;
            calc = angle.normalized;
            calc = !en.hitCollection.onAir ? 
                calc * need : 
                calc * Math.Min(pow.power, pow.maxPower);
            calc = VectorMath.Rotate(calc, input.host.orientation);

            inf.velocity = calc;
            inf.ignoreAnimInterval = ignoreAnimInterval;

            inf.SetSource(src);
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input , FireFxOutput output)
        {
            var context = GetContext<DefaultContext>(input);
            if (context.status != CompStatus.FAILURE) return BehaviorStatus.Failure;
            return BehaviorStatus.Success;
        }
    }
}
