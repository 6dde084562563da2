/*
 * Idle stand action: on start it clears the running flag and resets the animator random mode to 0.
 * It then keeps running and, at most once per updateInterval, picks an idle variant at random by
 * weight. OnRead must run before any update, because it turns the integer weights into the
 * fractions that move_next walks.
 */
using game.ai.entity;
using pure.database.tree;
using pure.stateMachine.machine;
using pure.utils.animation;
using pure.assetdb;
using pure.behavior;

namespace game.ai.machine
{
	[CpxAction("hstand")]
	public sealed class HostAct_Stand : CpxAction
	{
		public string notifyCommand;
		public float updateInterval;
		public int[] weights;
		private float[] _floatWeights;
		protected override void OnRead()
		{
			// Each weight becomes its share of the total, so weights {1,3} give {0.25,0.75}.
			_floatWeights = new float[weights.Length];
			float total = 0;
			for (int i = 0; i < weights.Length; i++) {
				total += weights[i];
			}
			for (int j = 0; j < weights.Length; j++) {
				_floatWeights[j] = weights[j] / total;
			}
		}
		private sealed class Context : RpxContext
		{
			internal double time;
		}
		protected override void OnStart( CpxInput input, CpxOutput output )
		{
			var me = input.GetEntity<IModelEntity>();
			var ctx = this.GetContext<HostAct_Stand.Context>( input );
			ctx.status = CompStatus.RUNING;
			
			new AnimatorSetJob().SetBool( me, AnimatorType.IsRunning, false );
			new AnimatorSetJob().SetInt( me, AnimatorType.RandomMode, 0 );
			ctx.time = input.now;
		}
		protected override BehaviorStatus OnUpdate( CpxInput input, CpxOutput output )
		{
			var ctx = this.GetContext<Context>( input );
			this.move_next(ctx, input);
			return ctx.status.Get();
		}
		private void move_next( Context ctx, CpxInput input )
		{
			if (_floatWeights.Length == 0) {
				return;
			}
			var me = input.GetEntity<IModelEntity>();
			var cur = input.now;
			// Because the test is <=, a little more than updateInterval must pass since the start
			// or the last pick.
			if (cur-ctx.time<=updateInterval) {
				return;
			}
			ctx.time = cur;
			float rand = me.nextRandom;
			float sum = 0;
			// Cumulative walk: with shares {0.25,0.75}, a roll of 0.4 is not below 0.25 but is
			// below the running sum 1.0, so index 1 is picked.
			for (int i = 0; i < _floatWeights.Length; i++) {
				sum += _floatWeights[i];
				if (rand<sum) {
					new AnimatorSetJob().SetInt( me, AnimatorType.RandomMode, i );
					break;
				}
			}
		}
	}
}
