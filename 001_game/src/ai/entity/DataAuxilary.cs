/*
 * Implements IAuxiliary with empty virtual hooks for subclasses to override.
 */
using pure.stateMachine;

namespace game.ai.entity
{
	public class DataAuxilary : IAuxiliary
	{
		public virtual void SetEntity(IEntity en)
		{
		}

		public virtual void Enter()
		{
		}

		public virtual void Exit()
		{
		}
	}
}
