/*
 * Runs the Roland guild battle. Lua writes the status, phase, figure, allied guild and
 * player-to-guild map into static fields of BattleFieldRolandBridge. Those fields outlive the
 * scene component and pass phase and figure changes on to it while it exists. The component
 * disables nav blocks as phase bits arrive and removes the figure block once every figure bit is
 * set. While the status is running, it makes players allies or enemies by guild.
 */
using dorlabex;
using pure.stateMachine;
using System.Collections.Generic;
using UnityEngine;
using XLua;
using game;
using game.ai.entity;
using game.lua;
using game.manager;
using game.mono.data;
using game.physic;
using mono.data;
using mono.scene;
using pure.lua;
using pure.refactor;
using pure.utils.memory;
using pure.utils;

namespace dorlabex.server
{
	[LuaCallCSharp, LuaNameSpace]
	public static class BattleFieldRolandBridge
	{
		public struct PlayerGuild
		{
			public long player;
			public long guild;
		}
		
		[LuaNameSpace]
		public static void SetStatus(int p)
		{
			status = p;
		}

		[LuaNameSpace]
		public static void SetPhase(int p)
		{
			phase = p;
			if (!instance)
			{
				return;
			}
			instance.SetPhase(p);
		}
		
		[LuaNameSpace]
		public static void SetFigure(int p)
		{
			figure = p;
			if (!instance)
			{
				return;
			}
			instance.SetFigure(p);
		}

		/// <summary>
		/// Merges into the map, so a repeated player id keeps the last guild given. Only Clear,
		/// called from OnDestroy, empties the map.
		/// </summary>
		[LuaNameSpace]
		public static void SetInfo(List<PlayerGuild> list)
		{
			foreach (var pg in list)
			{
				idGuildMap[pg.player] = pg.guild;
			}
		}

		[LuaNameSpace]
		public static void SetAlly(long p)
		{
			ally = p;
		}

		public static void Clear()
		{
			idGuildMap.Clear();
		}

		public static long GetGuildId(long id)
		{
			return idGuildMap.TryGetValue(id, out var result) ? result : 0;
		}

		/// <summary>
		/// Both the local entity and the target must be in the map. The target is then an ally if
		/// it shares the local guild or belongs to the guild set by SetAlly.
		/// </summary>
		public static bool isAlly(long id)
		{
			if (SceneCenter.followTarget is IModelEntity mA)
			{
				if (!idGuildMap.TryGetValue(mA.id, out var guild1))
				{
					return false;
				}
				if (!idGuildMap.TryGetValue(id, out var guild2))
				{
					return false;
				}
				return guild2 == guild1 || guild2 == ally;
			}
			return false;
		}

		internal static BattleFieldRoland instance;
		public static Dictionary<long, long> idGuildMap = new Dictionary<long, long>();
		public static int status;
		public static int phase;
		public static int figure;
		public static long ally;
	}

	public class BattleFieldRoland : MonoBehaviour, ISceneRelationModifier
	{
		public NpcInstance[] figures = new NpcInstance[0];
		public NavSwitcher[] blocks = new NavSwitcher[0];
		public NavSwitcher figureBlook;

		public Region entrance;
		public GameObject exit;

		/// <summary>
		/// These hold the last applied values, and equal calls are skipped. OnDisable resets them
		/// to -1 so that OnEnable applies the bridge values again.
		/// </summary>
		private int _phase;
		private int _figure;

		internal enum FightStatus
		{
			IDLE = 0,
			PREPARE = 1,
			RUNING = 2,
			CLOSE = 3,
		}

		/// <summary>
		/// Bit i disables blocks[i]; for example, phase 5 disables blocks 0 and 2. Blocks are never
		/// re-enabled here.
		/// </summary>
		internal void SetPhase(int p)
		{
			if (p == _phase)
			{
				return;
			}
			_phase = p;
			for (int i = 0, n = blocks.Length; i < n; ++i)
			{
				if ((1 << i & _phase) != 0)
				{
					GameObjectUtils.SetActive(blocks[i].gameObject, false);
				}
			}
		}

		internal void SetFigure(int p)
		{
			if (p == _figure)
			{
				return;
			}
			_figure = p;
			// all becomes (1 << n) - 1, so with three figures only p equal to 7 removes the figure
			// block.
			var all = 0;
			for (int i = 0, n = figures.Length; i < n; ++i)
			{
				all += 1 << i;
			}
			if (all == p)
			{
				GameObjectUtils.SetActive(figureBlook?.gameObject, false);
			}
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
			if ((mA.terrain & TerrainLayer.Safe) == TerrainLayer.Safe)
			{
				return true;
			}
			// Only RUNING yields Enemy or Ally. The other statuses and unknown values leave None
			// but still count as decided.
			switch ((FightStatus)BattleFieldRolandBridge.status)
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
					if (!BattleFieldRolandBridge.isAlly(mB.id))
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

		protected void Awake()
		{
			SceneCenter.relationModifier = this;
			BattleFieldRolandBridge.instance = this;
		}

		protected void OnEnable()
		{
			SetPhase(BattleFieldRolandBridge.phase);
			SetFigure(BattleFieldRolandBridge.figure);
		}

		protected void OnDisable()
		{
			_phase = -1;
			_figure = -1;
		}

		protected void OnDestroy()
		{
			var target = (ISceneRelationModifier) this;
			if (SceneCenter.relationModifier == target)
			{
				SceneCenter.relationModifier = null;
			}
			if (BattleFieldRolandBridge.instance == this)
			{
				BattleFieldRolandBridge.instance = null;
			}
			BattleFieldRolandBridge.Clear();
		}
	}
}
