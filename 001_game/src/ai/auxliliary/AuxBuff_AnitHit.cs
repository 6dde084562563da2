/*
 * Timed buff that registers an anti-hit entry on its entity while active. The entry uses the buff
 * id cast to int as its key, and the same key is removed on exit.
 */
using game.ai.entity;
using pure.stateMachine;

namespace game.ai.auxliliary
{
	public class AuxBuff_AnitHit : TimeoutAuxiliary, IAuxBuff
	{
		private readonly float _value;
		private readonly double _due;

		public long buffId { get; }

		public AuxBuff_AnitHit(long buffId, double due, float value)
			: base(due)
		{
			this.buffId = buffId;
			_value = value;
			_due = due;
		}

		protected override void OnEnter()
		{
			entity.antiHit.Add((int)buffId, _value, _due);
		}

		protected override void OnExit()
		{
			base.OnExit();
			entity.antiHit.Remove((int)buffId);
		}
	}
}
