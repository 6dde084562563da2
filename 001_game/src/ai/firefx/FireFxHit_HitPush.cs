/*
 * Behavior-tree skill action that, when the current target can be moved, fills the shared hit info
 * with a push of random length and records that length in the damage calculation. Hit power from
 * the configured sources is checked against the target's anti-hit value and state. The distance is
 * drawn from range and may be scaled by a buff multiplier, then written to both the hit info and
 * damageCalc. OnStart always leaves the context at FAILURE, which OnUpdate reports as Success.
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
using game.lua;

namespace game.ai.firefx
{
    [Tree("fx:push", ScriptUsage.Skill)]
    public sealed class FireFxHit_HitPush : FirefxAction
    {
        #region 配置

        // 位移时间
        public float         duration;
        public TimeScaleType durationScaleType;

        // 移动类型
        public EaseType ease;

        // 移动距离
        public Vector2 range;

        // 用于计算免疫抗性：目标是否会打断法术
        public BuffPropertySource powerSource;
        public int                power;

        // 受击这个buff移除
        public int collideBuffId;

        // 受击这个移动
        public float stun;
        
        /// <summary>
        /// Only the Buff bit is read; when it is set, the push distance is scaled by the
        /// PushDistanceMul buff property.
        /// </summary>
        public BuffPropertySource distanceSource;

        #endregion

        /// <summary>
        /// A target fails when it is missing, has no data, cannot be pushed, is inactive, or is
        /// dead, executing or inactivated, or when its anti-hit value is greater than p.
        /// </summary>
        private static bool hitable(IModelEntity en, float p)
        {
            if (en == null) return false;
            IAux_Data ai = en.data;
            if (ai == null) return false;
            if (!ai.canPush || en.antiHit.Get() > p) return false;
            if (!en.active) return false;
            if (en.mode == ActionMode.Dead || en.mode == ActionMode.Execute || en.mode == ActionMode.InActivate)
                return false;
            return true;
        }

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var context = GetContext<DefaultContext>(input);
            context.status = CompStatus.FAILURE; // 做了掉落了才设为成功吧
            float power = 0;
            if ((powerSource & BuffPropertySource.Self) != 0) power += this.power;
            if ((powerSource & BuffPropertySource.Buff) != 0) power += input.fxSource.getBuffProperty((int)BuffProperty.HitPower);
            power += output.hitPowerAdded;
            // SetPush
            IModelEntity en = input.currentTarget;
            if (hitable(en, power))
            {
                // This value is the push length itself. Example: range (2,4) with nextRandom 0.5
                // gives 3; a PushDistanceMul of 0.5 makes it 4.5, and a value of -1 would make it
                // 0.
                float dist = Mathf.Lerp(range.x, range.y, input.host.nextRandom);

                if ((distanceSource & BuffPropertySource.Buff) != 0)
                    dist *= 1f + input.fxSource.getBuffProperty((int)BuffProperty.PushDistanceMul);

                var inf = output.hitInfo ?? new HitInfo();
                output.hitInfo = inf.SetAttacker(input.host)
                                    .SetSelf(en)
                                    .SetTween(duration, ease)
                                    .SetSource(HitSource.Hit | HitSource.Move)
                                    .SetStun(stun,stun)
                                    .SetPush(dist, collideBuffId);

                // damageCalc is read, changed and written back, so the change reaches output even
                // if it is a value type.
                var dmgCalc = output.damageCalc;
                dmgCalc.pushDistance   = dist;
                output.damageCalc = dmgCalc;
            }
        }


        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            var context = GetContext<DefaultContext>(input);
            if (context.status != CompStatus.FAILURE) return BehaviorStatus.Failure;
            return BehaviorStatus.Success;
        }
    }
}
