/*
 * Sets PvP relations for a hero brawl stage and opens its regions when Lua asks. Awake registers
 * the component both as the static instance used by OpenGate and as the scene relation modifier.
 * OnDestroy releases each one only if it still holds this instance.
 */
using dorlabex;
using dorlabex.lua;
using pure.refactor;
using pure.stateMachine;
using UnityEngine;
using XLua;
using game;
using game.ai.entity;
using game.lua;
using game.manager;
using game.mono.data;
using game.physic;
using mono.scene;
using pure.lua;
using pure.utils.memory;
using pure.utils;

namespace dorlabex.server
{
	[LuaCallCSharp, LuaNameSpace]
	public class BattleFieldHeroBrawling : MonoBehaviour, ISceneRelationModifier
	{
		/// <summary>
		/// Set in Awake; OpenGate does nothing while it is null.
		/// </summary>
		private static BattleFieldHeroBrawling s_instance;

		[Excel("Buff")]
		public int[] deadBuff = new int[0];

		public GameObject campA;
		public GameObject campB;

		[DontExportServer]
		public NavSwitcher[] regions = new NavSwitcher[0];

		[LuaNameSpace]
		public static void OpenGate()
		{
			if (!s_instance)
			{
				return;
			}
			s_instance.Open();
		}

		/// <summary>
		/// Disables every region switcher; nothing here turns them back on.
		/// </summary>
		private void Open()
		{
			for (int i = 0, n = regions.Length; i < n; ++i)
			{
				GameObjectUtils.SetActive(regions[i].gameObject, false);
			}
		}

		/// <summary>
		/// Inside safe terrain the result is None but still counts as decided. Outside it, red names
		/// are enemies before the same-side check, and everything else is an enemy.
		/// </summary>
		bool ISceneRelationModifier.GetRelation(IModelEntity mA, IModelEntity mB, out Relation relation)
		{
			relation = Relation.None;
			if (mA != SceneCenter.followTarget)
			{
				return false;
			}
			else if (mA == mB)
			{
				relation = Relation.Self;
				return true;
			}
			else if (mB == null || mB.entityType != EntityType.Player)
			{
				return false;
			}
			else if ((mA.terrain & TerrainLayer.Safe) == TerrainLayer.Safe)
			{
				return true;
			}
			if (BridgeRelation.IsRedName(mB.id))
			{
				relation = Relation.Enemy;
				return true;
			}
			else if (BridgeRelationExtra.GetSameSide(mB.id))
			{
				relation = Relation.Ally;
				return true;
			}
			relation = Relation.Enemy;
			return true;
		}

		private void Awake()
		{
			SceneCenter.relationModifier = this;
			s_instance = this;
		}

		private void OnDestroy()
		{
			var target = (ISceneRelationModifier) this;
			if (SceneCenter.relationModifier == target)
			{
				SceneCenter.relationModifier = null;
			}
			if (s_instance == this)
			{
				s_instance = null;
			}
		}
	}
}
