/*
 * Keeps the locally controlled host entity in sync each tick: it follows mode changes, reports
 * focus and task changes outward, times out combat, and sets the attack and mount animator flags.
 * Mode changes pass through update_mode to on_enter_mode, which stamps the per-mode time table and
 * clears focus on death. Relations to other entities come from a scene modifier first, then from
 * NPC type bits. SetEntity must run before the other members, because they all read _entity.
 */
using game.ai.auxliliary;
using game.ai.entity;
using game.lua;
using game.manager;
using game.mono.data;
using pure.stateMachine;
using pure.ticker;
using pure.utils.animation;
using UnityEngine;

namespace game.ai.client
{
	public class Aux_ClientHost : DataAuxilary, IAux_Data, IAux_Relation, IAuxInternalTick
	{
		bool IAux_Data.canPush => true;
		bool IAux_Data.canHitFly => true;
		bool IAux_Data.showBloodFly => true;
		HitMode IAux_Data.hitMode => (HitMode)0;
		float IAux_Data.dieAwayPossibility => 0f;
		int IAux_Data.careerId => BridgeCallEntity.careerId;
		public bool executed { get; private set; }
		public AssistData assist { get; private set; }
		public int pathFindLoopAdd { get; private set; }

		/// <summary>
		/// Holds one time per ActionMode, indexed by the enum value, so mode values must stay below
		/// 20.
		/// </summary>
		private readonly double[] _modeTime = new double[20];
		private IModelEntity _entity;
		/// <summary>
		/// Reading this property runs update_mode, so the mode enter logic can fire outside Tick.
		/// </summary>
		public bool active
		{
			get
			{
				update_mode();
				return _mode != ActionMode.Dead;
			}
		}

		public bool clientTask => _task != 0;

		private ActionMode _mode;

		/// <summary>
		/// The animator flag is set only on the first call, but every call restarts the 5 second
		/// timeout checked in update_attacking.
		/// </summary>
		public void EnterAttack()
		{
			if (!_fighting)
			{
				_fighting = true;
				new AnimatorSetJob().SetInt(_entity, AnimatorType.AttackMode, 1);
			}

			_attackTime = _entity.time.time;
		}

		private const int ANIT_HIT = 4;
		private bool _fighting;
		private double _attackTime;
		private TargetCollection.Slot _focus;
		private int _task;

		public override void SetEntity(IEntity en)
		{
			_entity = (IModelEntity)en;
			_entity.Attach<Aux_SkillLocate>(new Aux_SkillLocate());
			_entity.antiHit.SetBase(ANIT_HIT);
		}

		public override void Enter()
		{
			var board = SceneCenter.autoSetting;
			assist = board ? board.followData : AssistData.defaultV;
			pathFindLoopAdd = board ? board.playerPathFindLoopAdd : 0;
		}

		void ITicker.Tick(double now)
		{
			// Mode runs before focus, so a death this tick clears HostFocus and the cleared focus
			// reaches Lua in the same tick.
			update_mode();
			update_focus();
			update_task_status();
			update_attacking(now);
			update_animator();
			report_enter();
			BridgeNotify.ReportMissing();
		}

		private static void report_enter()
		{
		}

		private void update_attacking(double now)
		{
			// Ends combat when more than 5 seconds have passed since EnterAttack. For example, an
			// attack at 12.0 ends on a tick at 17.1. It also ends at once in a safe zone or when
			// the entity is dead.
			if (_fighting && now - _attackTime > 5 || _entity.terrain.ContainsBit(TerrainLayer.Safe) || _entity.mode == ActionMode.Dead)
			{
				_fighting = false;
				new AnimatorSetJob().SetInt(_entity, AnimatorType.AttackMode, 0);
			}
		}

		private void update_focus()
		{
			var sum = _entity.targets;
			if (_entity.terrain.ContainsBit(TerrainLayer.Safe))
			{
				sum.Set(TargetType.HostFocus, null);
			}

			sum.PurgeFocusList();

			TargetCollection.Slot slot = sum.GetSlot(TargetType.HostFocus);
			// Lua hears only of changes, and with no target it gets id -1 and type 0.
			if (slot.id != _focus)
			{
				_focus = slot;
				var target = (ISceneObject)slot.entity;
				var id = target?.id ?? -1;
				var type = (EntityType)(target != null ? (int)target.entityType : 0);
				BridgeCallLua.SetFocus(id, (int)type);
			}
		}

		private void update_mode()
		{
			var mm = _entity.mode;
			if (mm != _mode)
			{
				on_exit_mode(_mode);
				_mode = mm;
				on_enter_mode(_mode);
			}
		}

		Relation IAux_Relation.GetRalationTo(IModelEntity target)
		{
			if (target == _entity)
			{
				return Relation.Self;
			}

			if (target == null || !target.active)
			{
				return Relation.None;
			}

			var modifier = SceneCenter.relationModifier;
			if (modifier != null && modifier.GetRelation(_entity, target, out Relation val))
			{
				return val;
			}

			// Broken is tested before SystemNpc, so a target with both bits is an Enemy. A pet
			// takes its owner's relation through a second lookup, and an NPC with none of the
			// known bits is None.
			if ((target.entityType & EntityType.Npc) > 0)
			{
				const NpcType mask_ally = NpcType.SystemNpc;
				const NpcType mask_enemy = NpcType.Broken;
				NpcType tt = target.npcType;
				if ((tt & mask_enemy) > 0)
				{
					return Relation.Enemy;
				}

				if ((tt & mask_ally) > 0)
				{
					return Relation.Ally;
				}

				const NpcType pet = NpcType.Pet;

				if ((tt & pet) > 0)
				{
					IModelEntity owner = target.targets.Get(TargetType.Follow);
					if (owner == _entity) return Relation.Ally;
					if (owner == null) return Relation.None;
					return _entity.GetRelationTo(owner);
				}

				const NpcType neutral = NpcType.Npc;
				if ((tt & neutral) == 0)
				{
					return Relation.None;
				}

				return target.relation;
			}

			if (target != _entity)
				return target.relation;
			return Relation.Self;
		}

		/// <summary>
		/// Setting both fields keeps the next update_mode from seeing a change, so the given time
		/// is not overwritten by on_enter_mode.
		/// </summary>
		public void SetModeTime(ActionMode m, double time)
		{
			_modeTime[(int)m] = time;
			_mode = m;
			_entity.mode = m;
		}

		public double GetModeTime(ActionMode m)
		{
			return _modeTime[(int)m];
		}

		private void on_enter_mode(ActionMode val)
		{
			_modeTime[(int)val] = _entity.time.time;
			switch (val)
			{
				case ActionMode.Dead:
					_entity.targets.Set(TargetType.HostFocus, null);
					break;
				case ActionMode.Execute:
					executed = true;
					break;
			}
		}

		private void on_exit_mode(ActionMode a)
		{
		}

		private void update_task_status()
		{
			var task_mode = SceneCenter.ClientMust(_entity);
			set_task(task_mode ? 1 : 0);
		}

		private void set_task(int val)
		{
			if (_task == val) return;
			_task = val;
			BridgeNotify.NotifyTask(val);
		}

		private static readonly int mount_hash = RoleBone.Hash("sit_pos_0");

		/// <summary>
		/// The mount bone is cached once it is found, and it is looked up again on each tick until
		/// then.
		/// </summary>
		private void fetch_render_part()
		{
			if (_mount == null)
			{
				RendererCore core = _entity.GetAttach<RendererCore>();
				if (core != null)
				{
					_mount = core.GetChild(mount_hash);
				}
			}
		}

		private void update_animator()
		{
			fetch_render_part();
			var show_mount_prop = _mount != null && _mount.model;
			var is_dead = _entity.mode == ActionMode.Dead;
			var in_safe = _entity.terrain.ContainsBit(TerrainLayer.Safe);
			var prop_fight = _fighting;
			var prop_mount = show_mount_prop;

			if (is_dead || in_safe)
			{
				prop_fight = false;
			}

			// Fighting, death or a safe zone hides the mount. For example, a host with a loaded
			// mount model that attacks in the field gets MountMode 0 until combat ends.
			if (in_safe || prop_fight || is_dead)
			{
				prop_mount = false;
			}

			// Visibility and MountMode are written on every tick, not only when they change.
			if (prop_mount)
			{
				_entity.shaderCollection.SetVisible(mount_hash, true);
				new AnimatorSetJob().SetInt(_entity, AnimatorType.MountMode, 1);
			}
			else
			{
				_entity.shaderCollection.SetVisible(mount_hash, false);
				new AnimatorSetJob().SetInt(_entity, AnimatorType.MountMode, 0);
			}
		}

		private const double ATTACH_DURATION = 5.0;
		private IChildRenderer _mount;
	}
}
