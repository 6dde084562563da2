using game.ai.personality.task;
using game.lua;
using game.mono.data;
using game.mono.data.npc;
using game.mono.mono;
using game.mono.range;
using game.physic;
using pure.lua;
using pure.stateMachine;
using pure.ticker;
using pure.utils.animation;
using UnityEngine;
using pure.physic;

namespace game.ai.entity
{
	/// <summary>
	/// Data of a scene or summoned NPC, filled from its instance, its init data and its npc data:
	/// sight, ranges (anchored at the birth point), escape group, rebirth time, extra function data,
	/// labels and the task it does next. It keeps the time each mode was entered, counts the times
	/// it went idle, tells Lua of each mode change and of a rebirth, and holds the attack pose for
	/// 10 seconds after its last attack.
	/// </summary>
	public class Aux_Npc : DataAuxilary, IAux_NpcData, IAuxInternalTick
	{
		private const float ATTACK_POSE = 10;

		private IModelEntity _entity;
		private NpcInstance_Dll _inst;
		private Range_Npc[] _ranges;
		private NpcFuncData[] _extras;
		private readonly double[] _modeTime = new double[20];
		private ActionMode _mode;
		private bool _attacking;
		private double _attackTime;
		private MonsterType? _monsterType;

		public int npcId { get; private set; }
		public NpcTask nextTask { get; set; }
		public SightData sight { get; private set; }
		public Vector3 birthPoint { get; private set; }
		public double rebirthDuration { get; private set; }
		public EscapeGroup_Dll escapeGroup { get; private set; }

		/// <summary>
		/// When the NPC last entered attack mode; -1 before it ever did.
		/// </summary>
		public double attackEnterTime { get; private set; } = -1;

		public int enterIdleCount { get; private set; }

		public bool canPush { get; private set; } = true;
		public bool canHitFly { get; private set; } = true;
		public bool showBloodFly { get; private set; } = true;
		public HitMode hitMode { get; private set; } = HitMode.Hit;
		public float dieAwayPossibility { get; private set; }
		public AssistData assist { get; private set; }
		int IAux_Data.careerId => 0;
		int IAux_Data.pathFindLoopAdd => 0;

		public bool active
		{
			get
			{
				update_mode();
				return _entity != null && !_entity.willDispose && _mode != ActionMode.Dead;
			}
		}

		/// <summary>
		/// Asked of Lua once and kept.
		/// </summary>
		public MonsterType monsterType
		{
			get
			{
				if (_monsterType == null)
					_monsterType = BridgeCallLua.GetMonsterType(_entity);
				return _monsterType.Value;
			}
		}

		public override void SetEntity(IEntity en)
		{
			_entity = (IModelEntity) en;
		}

		public override void Enter()
		{
			birthPoint = _entity.position;
			assist = AssistData.defaultV;
			_mode = _entity.mode;
		}

		/// <summary>
		/// Takes sight, ranges, escape group, rebirth time, assist, extra data, actions, thinks,
		/// buffs, properties and extra labels from the instance. Only the instance's own entity
		/// (not a summon made from it) is announced to Lua.
		/// </summary>
		public Aux_Npc Set(NpcInstance_Dll inst)
		{
			if (!inst) return this;
			_inst = inst;
			sight = inst.sight;
			_ranges = inst.rangeSetting;
			_extras = inst.extraDatas;
			escapeGroup = inst.escapeGroup;
			rebirthDuration = inst.rebirthDuration;
			if (inst.assist != null) assist = inst.assist;
			_entity.npcType = inst.npcType;
			var nearby = inst.nearbyData;
			if (nearby != null && nearby.isActive) _entity.nearbyData = nearby;
			if (inst.actions != null) _entity.actionCollection.Set(inst.actions);
			if (inst.buffs != null) _entity.buffCollection.Set(inst.buffs);
			_entity.propertyCollection.Set(inst.properties);
			if (inst.thinks != null)
			{
				foreach (var t in inst.thinks)
					_entity.thinkCollection.Change(t.phase, t.source);
			}

			labels().AddLabel(inst.extraLabels);
			if (inst.entity == _entity && inst.npcData && LuaManager.inited)
				BridgeCallLua.CreateNpc(inst.npcData.npcId, _entity);
			return this;
		}

		/// <summary>
		/// Applies the init data as a pet's data applies it: hit behaviour, base anti-hit, focus
		/// and interaction, occlusion, physics flags and nav layer.
		/// </summary>
		public Aux_Npc Set(NpcInitData id)
		{
			if (id == null) return this;
			hitMode = id.hitMode;
			dieAwayPossibility = id.dieAwayPossibility;
			canPush = id.canPush;
			canHitFly = id.canHitFly;
			showBloodFly = id.showBloodFly;
			_entity.antiHit.SetBase(id.antiHit);
			_entity.focusable = id.focusable;
			_entity.interactive = id.interactive;
			_entity.shaderCollection.main.occlusion = id.useOcclusion;
			_entity.shaderCollection.maskable = id.maskable;
			PhysicMode mode = 0;
			if (id.useGravity) mode |= PhysicMode.UseGravity;
			if (id.useGeometry) mode |= PhysicMode.UseGeometry;
			if (id.useCollide) mode |= PhysicMode.UseCollide;
			_entity.physicStatus = (PhysicStatus) mode;
			_entity.navLayer = (short) id.navLayer;
			return this;
		}

		public Aux_Npc Set(NpcData_Dll data)
		{
			if (!data) return this;
			npcId = data.npcId;
			_entity.relation = data.relation;
			labels().AddLabel(data.labels);
			return this;
		}

		public Aux_Npc SetBirthPoint(Vector3 pos)
		{
			birthPoint = pos;
			return this;
		}

		void IAux_NpcData.SetNpcInfo(NpcInstance_Dll inst)
		{
			if (!inst) return;
			Set(inst).Set(inst.initData).Set(inst.npcData);
		}

		public T GetExtraData<T>() where T : class
		{
			if (_extras == null) return null;
			foreach (var d in _extras)
			{
				if (d is T t) return t;
			}

			return null;
		}

		/// <summary>
		/// The first range setting that serves the usage.
		/// </summary>
		public bool TryGetRange(NpcRangeUsage usage, out Range_Npc range)
		{
			if (_ranges != null)
			{
				foreach (var r in _ranges)
				{
					if (r != null && (r.usage & usage) != 0)
					{
						range = r;
						return true;
					}
				}
			}

			range = null;
			return false;
		}

		/// <summary>
		/// Whether the target stands in the usage's range around the birth point; without such a
		/// range the answer is noRange.
		/// </summary>
		public bool InRange(IModelEntity target, NpcRangeUsage usage, bool noRange)
		{
			if (target == null) return false;
			if (!TryGetRange(usage, out var range)) return noRange;
			return range.InRange(target.position, birthPoint);
		}

		public void SetModeTime(ActionMode m, double time)
		{
			_modeTime[(int) m] = time;
			_mode = m;
			_entity.mode = m;
		}

		public double GetModeTime(ActionMode m)
		{
			return _modeTime[(int) m];
		}

		public void EnterAttack()
		{
			if (!_attacking)
			{
				_attacking = true;
				new AnimatorSetJob().SetInt(_entity, AnimatorType.AttackMode, 1);
			}

			_attackTime = _entity.time.time;
		}

		/// <summary>
		/// Self for itself; to another NPC an ally when both share a side, an enemy when one is an
		/// ally and the other an enemy; to players, the NPC's own relation.
		/// </summary>
		public Relation GetRalationTo(IModelEntity target)
		{
			if (target == _entity) return Relation.Self;
			if (target == null || !target.active) return 0;
			var mine = _entity.relation & (Relation.Ally | Relation.Enemy);
			if ((target.entityType & EntityType.Npc) == 0) return mine;
			var theirs = target.relation & (Relation.Ally | Relation.Enemy);
			if (mine == 0 || theirs == 0) return 0;
			return mine == theirs ? Relation.Ally : Relation.Enemy;
		}

		void ITicker.Tick(double now)
		{
			update_mode();
			if (_attacking && now - _attackTime > ATTACK_POSE)
			{
				_attacking = false;
				new AnimatorSetJob().SetInt(_entity, AnimatorType.AttackMode, 0);
			}
		}

		private Aux_Labels labels()
		{
			return _entity.GetAttach<Aux_Labels>() ?? _entity.Attach(new Aux_Labels());
		}

		private void update_mode()
		{
			if (_entity == null) return;
			var m = _entity.mode;
			if (m == _mode) return;
			var prev = _mode;
			_mode = m;
			_modeTime[(int) m] = _entity.time.time;
			switch (m)
			{
				case ActionMode.Idle:
					enterIdleCount++;
					break;
				case ActionMode.Attack:
					attackEnterTime = _entity.time.time;
					break;
			}

			if (!LuaManager.inited) return;
			if (prev == ActionMode.Dead) BridgeCallLua.Rebirth(_entity.id);
			BridgeCallLua.ChangeActionMode(_entity.id, prev, m);
		}
	}
}
