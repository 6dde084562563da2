/*
 * Timed buff that scales the entity's speed by a fixed factor while attached, e.g. 0.5 halves a
 * speed of 6 to 3; its type reports Speed.
 */
using game.ai.entity;
using game.mono.data;
using pure.stateMachine;

namespace game.ai.auxliliary
{
	public class AuxBuff_Speed : TimeoutAuxiliary, ISpeedModifier, IAuxBuff
	{
		public BuffControlMode type { get { return BuffControlMode.Speed; } }

		private readonly float _ceoff;
		public long buffId { get; }
		public AuxBuff_Speed(long bid,double due, float muliplier) : base(due)
		{
			buffId = bid;
			_ceoff = muliplier;
		}

		void ISpeedModifier.Modify(IModelEntity self, ref float value)
		{
			value = value * _ceoff;
		}
	}
}
