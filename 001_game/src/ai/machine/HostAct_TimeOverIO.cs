/*
 * Condition-like action that measures the time since the host's last operation. It reports Failure
 * when that time compares true against the threshold, and Success otherwise. The threshold is
 * duration, unless usrPlaceSetting is on and a scene auto setting exists, in which case
 * timeBackAuto is used. If the entity is not a model entity, the node ends with Failure.
 */
using game.ai.entity;
using game.manager;
using game.mono.mono;
using pure.utils.enumeration;
using pure.utils.mathTools;
using UnityEngine;
using pure.database.tree;
using pure.stateMachine.machine;
using pure.assetdb;
using pure.behavior;

namespace game.ai.machine
{
	[CpxAction("ai:time_over_io")]
	public class HostAct_TimeOverIO : CpxAction
	{
		public bool usrPlaceSetting;
		public float duration;
		public ValueCompareType compare;
		protected override void OnStart( CpxInput input, CpxOutput output )
		{
			var ctx = this.GetContext<RpxZero>( input );
			ctx.status = CompStatus.RUNING;
		}
		protected override BehaviorStatus OnUpdate( CpxInput input, CpxOutput output )
		{
			var ctx = this.GetContext<RpxZero>( input );
			var me = (input.entity as IModelEntity);
			if (null == me) {
				ctx.status = CompStatus.COMPLETE;
				return BehaviorStatus.Failure;
			}
			var timeUsed = input.now - me.operation.lastOptTime.time;
			double timeThresold = this.duration;
			if (usrPlaceSetting) {
				var setting = SceneCenter.autoSetting;
				if (null != setting) {
					timeThresold = setting.timeBackAuto;
				}
			}
			if (timeUsed.Compare( timeThresold, compare )) {
				return BehaviorStatus.Failure;
			}
			return BehaviorStatus.Success;
		}
	}
}
