/*
 * Makes every other player an ally of the local followed entity, and that entity itself Self, by
 * taking the scene relation modifier slot in Awake. OnDestroy frees the slot only if it still
 * holds this instance.
 */
using game.ai.entity;
using game.manager;
using game.physic;
using game.mono.data;
using UnityEngine;

namespace dorlabex.server
{
	public class BattleFieldDevilSquare : MonoBehaviour, ISceneRelationModifier
	{
		protected void Awake()
		{
			SceneCenter.relationModifier = this;
		}

		protected void OnDestroy()
		{
			var target = (ISceneRelationModifier) this;
			if (SceneCenter.relationModifier == target)
			{
				SceneCenter.relationModifier = null;
			}
		}

		/// <summary>
		/// Answers only for the followed entity; for any other viewer, and for non-player targets,
		/// it returns false.
		/// </summary>
		bool ISceneRelationModifier.GetRelation(IModelEntity mA, IModelEntity mB, out Relation relation)
		{
			relation = Relation.None;
			if (mA != SceneCenter.followTarget)
			{
				return false;
			}
			else if (mB == mA)
			{
				relation = Relation.Self;
				return true;
			}
			else if (mB == null || mB.entityType != EntityType.Player)
			{
				return false;
			}
			relation = Relation.Ally;
			return true;
		}
	}
}
