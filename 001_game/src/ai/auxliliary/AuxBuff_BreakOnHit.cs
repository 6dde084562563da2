/*
 * Timed buff that ends itself early when its entity is attacked. Starting half a second after
 * entering, each update looks for an attack message whose target side is this entity, and if one
 * exists the buff is removed.
 */
using game.ai.entity;
using game.ai.personality.message;
using pure.stateMachine;

namespace game.ai.auxliliary
{
	public class AuxBuff_BreakOnHit : TimeoutAuxiliary, IAuxBuff
	{
		public long buffId { get; }
		public AuxBuff_BreakOnHit(long id, double dueTime) : base(dueTime)
		{
			this.buffId = id;
		}

		private double _start;
		protected override void OnEnter()
		{
			_start = entity.time.time;
		}
		private static readonly msg_filter filter = new msg_filter();
		protected override void OnUpdate(double now)
		{
			// The half-second grace period keeps the buff from breaking on a hit that lands as it
			// is applied.
			if(now - _start < 0.5)
				return;
			filter.id = entity.id;
			var msg = MessageManager.SelectOne(filter);
			if(msg != null)
				BuffCollection.Remove(entity,buffId);
		}
		private class msg_filter : IMessageFilter<Message_Attack>
		{
			internal long id;
			public bool Check(Message_Attack val)
			{
				return val.sideB != null && val.sideB.id == id;
			}
		}
	}
}
