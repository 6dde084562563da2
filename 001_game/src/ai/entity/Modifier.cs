/*
 * Modifier interfaces that adjust a value in place: each Modify takes the entity and one or more
 * ref values, so several modifiers can run in turn on the same variable. ISceneRelationModifier
 * instead returns whether it decides the relation between two entities.
 */
using game.ai.client;
using game.mono.data;
using UnityEngine;

namespace game.ai.entity
{
	public interface ISpeedModifier
	{
		void Modify(IModelEntity self, ref float value);
	}
	public interface IAnimSpeedModifier
	{
		void Modify(IModelEntity self, ref float value);
	}

	public interface ISlotLockModifier
	{
		void Modify(IModelEntity self, ref int value);
	}

	public interface IColorModifier
	{
		void Modify(IModelEntity self, ref Color value, ref int add);
	}

	public interface IForceColorModifier
	{
		void Modify(IModelEntity self, ref Color value, ref bool val);
	}

	public interface IRelationModifier
	{
		void Modify(IModelEntity self, ref Relation value);
	}

	public interface ISightModifer
	{
		void Modify(IModelEntity self, ref float sight);
	}

	public interface IControlModeModifier
	{
		/// <summary>
		/// Besides the value, a second ref BuffControlMode named xor is passed for the modifier to
		/// change as well.
		/// </summary>
		void Modify(IModelEntity self, ref BuffControlMode value, ref BuffControlMode xor);
	}

	public interface ISceneRelationModifier
	{
		bool GetRelation(IModelEntity a, IModelEntity b, out Relation relation);
	}
}
