/*
 * Opens the gates of fortress regions from a mask sent by Lua, and treats every player as an ally
 * of the followed entity.
 */
using dorlabex;
using UnityEngine;
using XLua;
using game;
using game.ai.entity;
using game.lua;
using game.manager;
using game.mono.data;
using game.mono;
using game.physic;
using mono.data;
using mono.scene;
using pure.lua;
using pure.utils.memory;
using pure.utils;

namespace dorlabex.server
{
	public sealed class ImperialFortressRegion : MonoBehaviour
	{
		public GameObject enter;
		public NavSwitcher[] gates = new NavSwitcher[0];
		public NpcInstance[] statues = new NpcInstance[0];
	}

	[LuaCallCSharp, LuaNameSpace]
	public class BattleFieldImperialFortress : MonoBehaviour, ISceneRelationModifier
	{
		private static BattleFieldImperialFortress s_instance;

		[LuaNameSpace]
		public static void OpenGate(int mask)
		{
			if (!s_instance)
			{
				return;
			}
			s_instance.Open(mask);
		}

		public ImperialFortressRegion[] regions = new ImperialFortressRegion[0];

		/// <summary>
		/// Each region reads its own byte of the mask: region i takes bits i*8 to i*8+7, and gate j
		/// is disabled when bit j of that byte is set. Example: mask 0x0301 opens gate 0 of region
		/// 0 and gates 0 and 1 of region 1. Gates past index 7 are never reached.
		/// </summary>
		private void Open(int open)
		{
			for (int i = 0, n = regions.Length; i < n; ++i)
			{
				var region = regions[i];
				var bit = (open >> (i * 8)) & 0xff;
				var gates = region.gates;
				for (int j = 0, m = gates.Length; j < m; ++j)
				{
					if ((1 << j & bit) != 0)
					{
						GameObjectUtils.SetActive(gates[j].gameObject, false);
					}
				}
			}
		}

		protected void Awake()
		{
			s_instance = this;
			SceneCenter.relationModifier = this;
		}

		protected void OnDestroy()
		{
			if (s_instance == this)
			{
				s_instance = null;
			}
			var target = (ISceneRelationModifier) this;
			if (SceneCenter.relationModifier == target)
			{
				SceneCenter.relationModifier = null;
			}
		}

		bool ISceneRelationModifier.GetRelation(IModelEntity mA, IModelEntity mB, out Relation relation)
		{
			relation = Relation.None;
			if (mA != SceneCenter.followTarget)
			{
				return false;
			}
			// Non-player targets stay undecided. Any player, the followed one included, is an
			// ally.
			if ((mB.entityType & EntityType.Player) == 0)
			{
				return false;
			}
			relation = Relation.Ally;
			return true;
		}
	}
}
