/*
 * Behavior-tree fire action that, when the current target can be moved, fills the shared hit info
 * with a pull toward the host. OnStart adds up hit power from the configured sources and checks it
 * against the target's anti-hit value and state. It then picks a point on the host-to-target line
 * and stores the target's distance to that point. OnStart always leaves the context at FAILURE,
 * which OnUpdate reports as Success, so nothing keeps running.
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
    [Tree("fx:pull", ScriptUsage.Fire)]
    public sealed class FireFxHit_HitPull : FirefxAction
    {
        #region 配置

        public float         duration;
        public TimeScaleType durationScaleType;

        public EaseType ease;

        public Vector2 range;

        // 用于计算免疫抗性：目标是否会打断法术
        public BuffPropertySource powerSource;
        public int                power;

        // 受击这个buff移除
        public int collideBuffId;

        // 受击这个移动
        public float stun;

        #endregion

        /// <summary>
        /// A target is rejected when it is missing, has no data, cannot be pushed, is inactive, or
        /// is dead, executing or inactivated. It is also rejected when its anti-hit value is
        /// strictly greater than p; an equal value still passes.
        /// </summary>
        static bool is_hittable(IModelEntity en, float p)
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
            // Hit power is the sum of the enabled sources plus any bonus already in output; with
            // no source bit set, only the bonus counts.
            float power = 0;
            if ((powerSource & BuffPropertySource.Self) != 0) power += this.power;
            if ((powerSource & BuffPropertySource.Buff) != 0) power += input.fxSource.getBuffProperty((int)BuffProperty.HitPower);
            power += output.hitPowerAdded;
            // SetPull
            IModelEntity en = input.currentTarget;
            if (is_hittable(en, power))
            {
                // Example: host at the origin, target at (10,0,0), range (2,4) and nextRandom 0.5
                // give dist 3, pos (3,0,0) and a stored pull of 7. If host and target share a
                // position, the direction is zero, pos is the host and the pull is 0.
                float dist = Mathf.Lerp(range.x, range.y, input.host.nextRandom);
                Vector3 delta = en.position - input.host.position;
                Vector3 pos = input.host.position + delta.normalized * dist;

                dist = (en.position - pos).magnitude;
                
                // An existing hit info from earlier actions is extended rather than replaced.
                var inf = output.hitInfo ?? new HitInfo();
                output.hitInfo = inf.SetAttacker(input.host)
                                    .SetSelf(en)
                                    .SetTween(duration, ease)
                                    .SetSource(HitSource.Hit | HitSource.Move)
                                    .SetStun(stun,stun)
                                    .SetPull(dist, collideBuffId);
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
