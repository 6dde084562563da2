/*
 * Context handed to Lua-backed actions, holding the source action object and the entity taken from
 * the input. Clean disposes any attached ILuaAction and drops the entity.
 */
using pure.database.tree;
using pure.refactor.serialize;

namespace pure.stateMachine.machine
{
	public sealed class RpxLuaContext: RpxContext
	{
		public object cpx;
		public IEntity entity { get; internal set; }

		public long entityId => entity == null ? 0 : entity.id;

		internal ILuaAction action;
		
		public void SetStatus(int val)
		{
			// Any int is cast to CompStatus as it is.
			status = (CompStatus)val;
		}

		internal RpxLuaContext Set(CpxAction source, CpxInput input)
		{
			entity = input.entity;
			cpx = source;
			return this;
		}

		protected override void Clean()
		{
			if (action != null)
				action.Dispose();
			action = null;
			entity = null;
		}
	}
}
