/*
 * Behavior-tree fire action that adds one random value from range to a runtime property through
 * BridgeSkillUtils, on the host, the current target or both, as the target mask selects, and
 * finishes at once.
 */
using game.lua;
using pure.assetdb;
using pure.stateMachine;
using pure.behavior;
using pure.database.tree;
using pure.utils.timeScale;
using pure.utils.tween;
using UnityEngine;
using game.ai.entity;

namespace game.ai.firefx
{
    [Tree("fx:add_runtime_property", ScriptUsage.Fire)]
    public sealed class FireFxHit_RuntimeProperty_Add : FirefxAction
    {
        #region 配置

        public int          property;
        public Vector2      range;
        public bool         isPercent;
        public SkillTargetMask target = SkillTargetMask.Self;

        #endregion

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var ent = input.host;
            // A single draw is shared, so host and target receive the same amount; the default
            // mask covers only the host.
            var val = Mathf.Lerp(range.x, range.y, ent.nextRandom);

            if ((target & SkillTargetMask.Self) != 0 && input.host != null)
            {
                BridgeSkillUtils.AddRuntimeProperty(input.host.id, property, val, isPercent);
            }

            if ((target & SkillTargetMask.CurrentTarget) != 0 && input.currentTarget != null)
            {
                BridgeSkillUtils.AddRuntimeProperty(input.currentTarget.id, property, val, isPercent);
            }

            var context = GetContext<DefaultContext>(input);
            context.status = CompStatus.FAILURE; // 做了掉落了才设为成功吧
        }

        /// <summary>
        /// Always Success, because all the work is done in OnStart.
        /// </summary>
        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
