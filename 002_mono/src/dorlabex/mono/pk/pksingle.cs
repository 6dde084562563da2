/*
 * Scene component that sets itself as the scene's relation modifier while it exists and decides
 * how the followed player sees other players. GetRelation answers only when the first entity is
 * SceneCenter.followTarget and the second is that same entity or a player; every other pair
 * returns false. For other players the answer comes, in order, from the safe-area flag, a red-name
 * check, and the PK mode read through BridgeRelation and clamped to pkModeMin..pkModeMax.
 */
using System;
using dorlabex.lua;
using game.ai.entity;
using game.lua;
using game.manager;
using UnityEngine;

namespace dorlabex.mono.pk
{
	// ============================================
	public sealed class PKSingle : MonoBehaviour, ISceneRelationModifier
	{
		public int pkModeMin;
		public int pkModeMax = 4; // 屏蔽正义不能单机


		// --- Method --------------------------------

		// ------------------------------------
		bool ISceneRelationModifier.GetRelation(IModelEntity a, IModelEntity b, out Relation relation)
		{
			relation = Relation.None;
			if (a != SceneCenter.followTarget)
			{
				return false;
			}

			if (b == a)
			{
				relation = Relation.Self;
				return true;
			}

			if (b == null)
			{
				return false;
			}

			if (b.entityType != EntityType.Player)
			{
				return false;
			}

			// In a safe area every player is reported as None.
			if ((a.terrain & TerrainLayer.Safe) != 0)
			{
				return true;
			}

			if (BridgeRelation.IsRedName(b.id))
			{
				relation = Relation.Enemy;
				return true;
			}

			var pkMode = BridgeRelation.GetPkMode();
			// With the defaults 0 and 4, a mode of 6 becomes 4 and -1 becomes 0.
			if (pkMode < pkModeMin)
			{
				pkMode = pkModeMin;
			}

			if (pkMode > pkModeMax)
			{
				pkMode = pkModeMax;
			}

			var isTeam = BridgeRelation.IsTeamMember(b.id);
			var isGuild = BridgeRelation.IsGuildMember(b.id);
			switch ((PkMode) pkMode)
			{
				case PkMode.PEACE:
					relation = isTeam ? Relation.Ally : Relation.None;
					return true;
				case PkMode.GUILD:
					if (!isGuild)
					{
						relation = Relation.Enemy;
					}
					else if (isTeam)
					{
						relation = Relation.Ally;
					}
					else
					{
						relation = Relation.None;
					}

					return true;
				case PkMode.TEAM:
					relation = isTeam ? Relation.Ally : Relation.Enemy;
					return true;
				case PkMode.CAMP:
					relation = Relation.Enemy;
					return true;
				// Returns true and leaves the relation as None.
				case PkMode.ALL:
					return true;
				default: throw new ArgumentOutOfRangeException();
			}
		}


		// ------------------------------------
		private void Awake()
		{
			SceneCenter.relationModifier = this;
		}

		// ------------------------------------
		private void OnDestroy()
		{
			// Clears the modifier only while it still points here, so a newer modifier that took
			// over stays in place.
			if (SceneCenter.relationModifier == this)
			{
				SceneCenter.relationModifier = null;
			}
		}
	}
}
