/*
 * Behavior-tree fire action that builds a SkillCeoffModifier from the configured mode and value
 * and stores it in output.hitInput under the key "skillCeoffModifier", then reports Success.
 */
using game.ai.entity;
using game.lua;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using UnityEngine;
using game.ai.machine.vo;

namespace game.ai.firefx
{
    [Tree("fx:set_skill_ceoff", ScriptUsage.Fire)]
    public sealed class FireFxHit_SetSkillCeoff : FirefxAction
    {
        #region 配置
        
        public SkillCeoffMode mode;
        public float          value;

        #endregion

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var context = GetContext<DefaultContext>(input);

            // mode is stored as its integer value inside the modifier.
            var v = new SkillCeoffModifier()
            {
                mode  = (int)mode,
                value = value,
            };
            
            output.hitInput.Set("skillCeoffModifier", v);

            context.status = CompStatus.FAILURE; // 做了掉落了才设为成功吧
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
