/*
 * Behavior-tree fire action that passes the configured position value to output.AddEquipBuffPos
 * once in OnStart and then reports Success on every update without further work.
 */
using pure.utils.memory;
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

using game.lua;

namespace game.ai.firefx
{
    [Tree("fx:trigger_prop_buff", ScriptUsage.Fire)]
    public class FireFxHit_TriggerPropBuff : FirefxAction
    {
        public long pos;

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            output.AddEquipBuffPos(pos);
            var context = GetContext<DefaultContext>(input);

            context.status = CompStatus.FAILURE; // 做了掉落了才设为成功吧
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
