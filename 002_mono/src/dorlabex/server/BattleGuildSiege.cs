/*
 * Sets relations for a guild siege. Lua pushes a status into a static field, and while it is
 * RUNING, players in the local guild are allies and all other players are enemies.
 */
using game.ai.entity;
using game.manager;
using game.physic;
using dorlabex;
using pure.refactor;
using pure.stateMachine;
using UnityEngine;
using XLua;
using game;
using game.lua;
using game.mono.data;
using mono.scene;
using pure.lua;
using pure.utils;

namespace dorlabex.server
{
	[LuaCallCSharp, LuaNameSpace]
	public static class BattleGuildSiegeBridge
	{
		/// <summary>
		/// Starts at 0, which the enum reads as IDLE.
		/// </summary>
		public static int status;

		[LuaNameSpace]
		public static void SetStatus(int p)
		{
			status = p;
		}
	}

	public class BattleGuildSiege : MonoBehaviour, ISceneRelationModifier
	{
		internal enum FightStatus
		{
			IDLE = 0,
			PREPARE = 1,
			RUNING = 2,
			CLOSE = 3,
		}

		bool ISceneRelationModifier.GetRelation(IModelEntity mA, IModelEntity mB, out Relation relation)
		{
			relation = Relation.None;
			if (mA != SceneCenter.followTarget)
			{
				return false;
			}
			if (mB == mA)
			{
				relation = Relation.Self;
				return true;
			}
			if (mB == null || mB.entityType != EntityType.Player)
			{
				return false;
			}
			// Safe terrain under the local entity gives None but still counts as decided, the same
			// as every status other than RUNING.
			if ((mA.terrain & TerrainLayer.Safe) == TerrainLayer.Safe)
			{
				return true;
			}
			switch ((FightStatus)BattleGuildSiegeBridge.status)
			{
				case FightStatus.IDLE:
				{
					return true;
				}
				case FightStatus.PREPARE:
				{
					return true;
				}
				case FightStatus.RUNING:
				{
					if (!BridgeRelation.IsGuildMember(mB.id))
					{
						relation = Relation.Enemy;
					}
					else
					{
						relation = Relation.Ally;
					}
					return true;
				}
				case FightStatus.CLOSE:
				{
					return true;
				}
			}
			return true;
		}

		/// <summary>
		/// Awake takes the relation modifier slot; OnDestroy frees it only if it still holds this
		/// instance.
		/// </summary>
		private void Awake()
		{
			SceneCenter.relationModifier = this;
		}

		private void OnDestroy()
		{
			var target = (ISceneRelationModifier) this;
			if (SceneCenter.relationModifier == target)
			{
				SceneCenter.relationModifier = null;
			}
		}
	}
}
