/*
 * Timed buff that replaces the entity's colour with a fixed colour and flags it as forced,
 * overwriting whatever earlier modifiers produced.
 */
using game.ai.entity;
using pure.stateMachine;
using UnityEngine;

namespace game.ai.auxliliary
{
	public class AuxBuff_ForceColor: TimeoutAuxiliary,IAuxBuff,IForceColorModifier
	{
		private Color _color;

		public long buffId { get; }
		public AuxBuff_ForceColor(long id, double due, Color color):base(due)
		{
			buffId = id;
			_color = color;
		}

		void IForceColorModifier.Modify(IModelEntity self, ref Color value, ref bool add)
		{
			value = _color;
			add = true;
		}
	}
}
