/*
 * Timed buff that tints its entity's colour by componentwise multiplication; the add counter lets
 * only the first tint in a modifier pass apply.
 */
using game.ai.entity;
using pure.stateMachine;
using UnityEngine;

namespace game.ai.auxliliary
{
	public class AuxBuff_Color : TimeoutAuxiliary,IAuxBuff,IColorModifier
	{
		private Color _color;

		public long buffId { get; }
		public AuxBuff_Color(long id, double due, Color color):base(due)
		{
			buffId = id;
			_color = color;
		}

		void IColorModifier.Modify(IModelEntity self, ref Color value, ref int add)
		{
			if(add != 0)
				return;
			value = value * _color;
			add += 1;
		}
	}
}
