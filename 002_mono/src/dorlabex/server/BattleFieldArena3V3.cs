/*
 * Supplies scene relations for a 3v3 field, judged only from the followed entity's point of view.
 */
using UnityEngine;
using game.ai.entity;
using XLua;
using pure.lua;
using game.manager;
using game.lua;

namespace dorlabex.server
{
	public class BattleFieldArena3V3 : MonoBehaviour, ISceneRelationModifier
	{
		/// <summary>
		/// Returns false, leaving the pair unanswered, unless a is the follow target and b is a
		/// player. Another player is an Ally when BridgeRelationExtra.Get3v3SameSide says so, and
		/// an Enemy otherwise.
		/// </summary>
		bool ISceneRelationModifier.GetRelation(IModelEntity a, IModelEntity b, out Relation relation)
		{
			relation = Relation.None;

			if (a != SceneCenter.followTarget)
			{
				return false;
			}

			if (b == a)
			{
				relation =  Relation.Self;
				return true;
			}

			if (b == null || b.entityType != EntityType.Player)
			{
				return false;
			}

			if (dorlabex.lua.BridgeRelationExtra.Get3v3SameSide(b.id))
			{
				relation = Relation.Ally;
				return true;
			}

			relation = Relation.Enemy;
			return true;
		}

		protected void Awake()
		{
			SceneCenter.relationModifier = this;
		}

		protected void OnDestroy()
		{
			var m = (ISceneRelationModifier) this;

			if (SceneCenter.relationModifier == m)
			{
				SceneCenter.relationModifier = null;
			}
		}
	}
}
