/*
 * Behavior-tree fire action that uses BridgeSkillUtils to set a runtime property to one random
 * value from range. It applies to each entity the mask selects: the host, the current target and
 * the preset main target. All work happens in OnStart.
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
    [Tree("fx:set_runtime_property", ScriptUsage.Fire)]
    public sealed class FireFxHit_RuntimeProperty_Set : FirefxAction
    {
        #region 配置

        public int property;
        public SkillTargetMask target;
        public Vector2 range;
        public bool isPercent;

        #endregion

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var ent = input.host;

            // The same drawn value is written to every selected entity; a mask with no bits set
            // writes nothing, and null entities are skipped.
            var val = Mathf.Lerp(range.x, range.y, ent.nextRandom);
            
            if ((target & SkillTargetMask.Self) != 0 && input.host != null)
            {
                BridgeSkillUtils.SetRuntimeProprty(input.host.id, property, val, isPercent);
            }

            if ((target & SkillTargetMask.CurrentTarget) != 0 && input.currentTarget != null)
            {
                BridgeSkillUtils.SetRuntimeProprty(input.currentTarget.id, property, val, isPercent);
            }

            // MainTarget maps to presetTarget.
            if ((target & SkillTargetMask.MainTarget) != 0 && input.presetTarget != null)
            {
                BridgeSkillUtils.SetRuntimeProprty(input.presetTarget.id, property, val, isPercent);
            }

            var context = GetContext<DefaultContext>(input);
            context.status = CompStatus.FAILURE; // 做了掉落了才设为成功吧
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
