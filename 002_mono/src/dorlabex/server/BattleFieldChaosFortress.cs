/*
 * Runs the timed safe-area stage of a battlefield from values that Lua pushes in. Start records a
 * start time. After that, Update polls BridgeCallLua.GetSystemTime, disables the blocks once that
 * time is reached, and tints the current safe area's surface in the warning color from prevWarn
 * seconds before its deadline. Open hides the objects of the earlier safe areas and picks which
 * area Update warns about. As the scene relation modifier, it makes every non-follower an enemy
 * once the start time has passed.
 */
using dorlabex;
using pure.lua;
using System;
using UnityEngine;
using XLua;
using game;
using game.ai.entity;
using game.lua;
using game.manager;
using game.mono.data;
using game.physic;
using mono.scene;
using pure.utils.memory;
using pure.utils;
using pure.utils.mathTools;
using pure;

namespace dorlabex.server
{
	//混沌要塞
	[LuaCallCSharp, LuaNameSpace]
	public class BattleFieldChaosFortress : MonoBehaviour, ISceneRelationModifier
	{
		private static BattleFieldChaosFortress instance;

		/// <summary>
		/// time is added to the start time and compared with GetSystemTime, so it is an offset from
		/// the start in that same unit.
		/// </summary>
		[Serializable]
		public struct SafeArea
		{
			public GameObject obj;
			public GameObject surface;
			public int time;
			public Rect bound;
		}

		//战场安全区
		public SafeArea[] surface = Array.Empty<SafeArea>();
		public SafeArea[] traplist = Array.Empty<SafeArea>();

		public Color warnColor = Color.red;
		public float warnFlink = 1f;
		public float prevWarn = 60F; //提前60秒报告

		private static int add_color = Shader.PropertyToID("_AddColor");

		private double _startTime;
		private bool _inited;
		private bool _started;
		/// <summary>
		/// Index of the safe area being warned about; Open sets it without clamping.
		/// </summary>
		private int _open;
		private bool _begin;

		//开启对应安全区
		[LuaNameSpace]
		public static void Open(int val)
		{
			if (instance)
			{
				instance.internal_open(val);
			}
			else
			{
				Debug.LogError("BattleFieldChaosFortress::Open() is nil");
			}
		}

		//开始桥
		[LuaNameSpace]
		public static bool Start(double val)
		{
			if (instance)
			{
				instance.internal_init(val);
				return true;
			}
			Debug.LogError("BattleFieldChaosFortress::Start() is nil");
			return false;
		}

		private void internal_init(double t)
		{
			_startTime = t;
			_inited = true;
		}

		/// <summary>
		/// The _started flag makes this run once, so later Update calls leave the blocks alone.
		/// </summary>
		private void set_start()
		{
			if (_started)
			{
				return;
			}
			_started = true;
			foreach (var block in blocks)
			{
				if (block)
				{
					GameObjectUtils.SetActive(block.gameObject, false);
				}
			}
		}

		[BlackList]
		public NavSwitcher[] blocks = new NavSwitcher[0];

		protected void Update()
		{
			if (!_inited)
			{
				return;
			}
			var localTime = BridgeCallLua.GetSystemTime();
			if (localTime >= _startTime)
			{
				set_start();
			}
			// The last safe area never flashes. With an empty array, Length - 1 is -1, so this
			// returns at once.
			if (_open >= surface.Length - 1)
			{
				return;
			}
			// Example: start 1000, time 300 and prevWarn 60 give a limit of 1240, so flashing
			// begins 60 units before 1300.
			var limit = _startTime + surface[_open].time - prevWarn;
			if (localTime < limit)
			{
				return;
			}
			flink(surface[_open].surface, (float)(localTime - limit));
		}

		private void flink(GameObject go, float seed)
		{
			if (!go)
			{
				return;
			}
			// With warnFlink 1, seed 2.0 gives 0.5, seed 2.3 gives 0.2 and seed 2.5 gives 0, so
			// the tint rises and falls once per unit.
			var intensity = Mathf.Abs((seed - (int)(seed / warnFlink)) - 0.5f);
			var renderer = go.GetComponent<MeshRenderer>();
			if (!renderer)
			{
				return;
			}
			// In Unity, renderer.material gives this renderer its own material instance, so the
			// tint does not reach other renderers.
			var mat = renderer.material;
			var color = warnColor;
			color.a *= intensity;
			color.r *= intensity;
			color.g *= intensity;
			color.b *= intensity;
			mat.SetColor(add_color, color);
		}

		private void internal_open(int val)
		{
			// Example: with four areas and val 6, areas 0 to 2 are hidden and _open stays 6, which
			// ends the warning in Update.
			_open = val;
			if (val >= surface.Length)
			{
				val = surface.Length - 1;
			}
			for (var i = 0; i < val; i++)
			{
				GameObjectUtils.SetActive(surface[i].obj, false);
			}
		}

		bool ISceneRelationModifier.GetRelation(IModelEntity mA, IModelEntity mB, out Relation relation)
		{
			var now = BridgeCallLua.GetSystemTime();
			relation = Relation.None;
			if ((mB.npcType & NpcType.Follow) != 0)
			{
				return false;
			}
			if (now < _startTime)
			{
				return true;
			}
			relation = Relation.Enemy;
			return true;
		}

		protected void OnEnable()
		{
			instance = this;
			SceneCenter.relationModifier = this;
		}
		
		protected void Awake()
		{
			instance = this;
			SceneCenter.relationModifier = this;
		}

		protected void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
			var target = (ISceneRelationModifier) this;
			if (SceneCenter.relationModifier == target)
			{
				SceneCenter.relationModifier = null;
			}
		}
	}
}
