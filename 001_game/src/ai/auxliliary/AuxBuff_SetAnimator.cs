/*
 * Timed buff that, while attached, pushes one animator parameter value onto the entity's buff
 * collection and removes it by type and name on exit.
 */
using game.ai.entity;
using pure.stateMachine;
using UnityEngine;

namespace game.ai.auxliliary
{
	public class AuxBuff_SetAnimator : TimeoutAuxiliary, IAuxBuff
	{
		private readonly int _name;
		private readonly AnimatorControllerParameterType _type;
		private readonly float _value;

		public long buffId { get; }

		public AuxBuff_SetAnimator(long id, int name, int type, float value, double due) : base(due)
		{
			buffId = id;
			_name = name;
			// The int maps onto Unity's enum, e.g. 1 is Float and 4 is Bool.
			_type = (AnimatorControllerParameterType)type;
			_value = value;
		}

		protected override void OnEnter()
		{
			entity.buffCollection.Add(_type, _name, _value);
		}

		protected override void OnExit()
		{
			entity.buffCollection.Remove(_type, _name);
		}
	}
}
