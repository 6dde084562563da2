/*
 * Runs a pet entity's data each tick: it points its Follow target at the scene's follow target,
 * copies that target's HostFocus slot into its own Current slot, tracks mode changes, and ends its
 * attack animation after 10 seconds. Hit and physics flags keep their defaults until SetNpcInfo
 * copies them from the NPC instance's init data. Relations are only ever Self or None.
 */
using game.ai.entity;
using game.manager;
using game.mono.data;
using game.mono.data.npc;
using game.physic;
using pure.physic;
using pure.stateMachine;
using pure.ticker;
using pure.utils.animation;
using UnityEngine;

namespace game.ai.client
{
	public class Aux_ClientPet : DataAuxilary, IAux_NpcData, IAuxInternalTick
	{
		public bool canPush { get; private set; }
		public bool canHitFly { get; private set; }
		public bool showBloodFly { get; private set; }
		public HitMode hitMode { get; private set; }
		public float dieAwayPossibility { get; private set; }
		public bool executed { get; private set; }
		int IAux_Data.careerId => 0;
		public AssistData assist { get; private set; }

		public double enterAttackTime { get; private set; }

		int IAux_NpcData.npcId => _npcId;

		public int pathFindLoopAdd { get { return 0; } }

		public NpcType npcType
		{
			get
			{
				// Without an NPC instance the type is None.
				if (!_inst) return NpcType.None;
				return _inst.npcType;
			}
		}

		private readonly double[] _modeTime = new double[20];
		private IModelEntity _entity;

		public bool active
		{
			get
			{
				update_mode();
				return _mode != ActionMode.Dead;
			}
		}

		private ActionMode _mode;

		/// <summary>
		/// The interface attack call does nothing, and combat state is set only through
		/// EnterAttacking.
		/// </summary>
		void IAux_Data.EnterAttack() { }
		public void EnterAttacking()
		{
			if (!_isAttacking)
			{
				_isAttacking = true;
				new AnimatorSetJob().SetInt(_entity, AnimatorType.AttackMode, 1);
			}

			enterAttackTime = _entity.time.time;
		}

		private const int ANIT_HIT = 4;
		private bool _isAttacking;
		private NpcInstance_Dll _inst;
		private TargetCollection.Slot _focus;
		private int _task;
		private int _npcId;

		public override void SetEntity(IEntity en)
		{
			var entity = (IModelEntity)en;
			_entity = entity;
			entity.antiHit.SetBase(ANIT_HIT);
			assist = AssistData.defaultV;
		}

		/// <summary>
		/// The cast yields null when the scene follow target is not a model entity, which leaves
		/// Follow empty.
		/// </summary>
		public override void Enter()
		{
			//默认跟随
			_entity.targets.Set(TargetType.Follow, SceneCenter.followTarget as IModelEntity);
		}

		/// <summary>
		/// 跟随关联
		/// </summary>
		private void update_follow()
		{
			IModelEntity followTarget = SceneCenter.followTarget as IModelEntity;
			// With no follow target, the previous Follow and Current slots are left as they are.
			if (followTarget != null)
			{
				//npc更新跟随
				TargetCollection.Slot slot = _entity.targets.GetSlot(TargetType.Follow);
				// Follow is reassigned only when the target id changes, but Current is overwritten
				// from the host's HostFocus slot on every tick.
				if (slot.id != followTarget.id)
				{
					_entity.targets.Set(TargetType.Follow, followTarget);
				}

				//宠物更新战斗目标
				TargetCollection.Slot focusHostSlot = followTarget.targets.GetSlot(TargetType.HostFocus);
				//宠物更新战斗锁定
				_entity.targets.SetSlot(TargetType.Current, focusHostSlot);
			}
		}
		void ITicker.Tick(double now)
		{
			update_follow();
			update_mode();
			// The attack animation clears once more than 10 seconds have passed since the last
			// EnterAttacking.
			if (_isAttacking && now - enterAttackTime > 10)
			{
				_isAttacking = false;
				new AnimatorSetJob().SetInt(_entity, AnimatorType.AttackMode, 0);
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


		public Relation GetRalationTo(IModelEntity target)
		{
			if (target == _entity)
			{
				return Relation.Self;
			}
			return Relation.None;
		}

		/// <summary>
		/// Setting both fields keeps update_mode from treating this as a change, so the given time
		/// stays.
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

		/// <summary>
		/// Replaces the defaults from SetEntity, including the anti-hit base of 4, with the
		/// instance's init data, and npcId stays 0 when there is no npcData. The physics flags
		/// combine into a bitmask that is cast straight to PhysicStatus; for example, useGravity
		/// and useCollide give UseGravity|UseCollide.
		/// </summary>
		void IAux_NpcData.SetNpcInfo(NpcInstance_Dll inst)
		{
			_inst = inst;
			assist = inst.assist;
			var id = inst.initData;
			hitMode = id.hitMode;
			dieAwayPossibility = id.dieAwayPossibility;
			canPush = id.canPush;
			canHitFly = id.canHitFly;
			showBloodFly = id.showBloodFly;
			_entity.antiHit.SetBase(id.antiHit);
			_entity.focusable = id.focusable;
			_entity.interactive = id.interactive;
			_entity.shaderCollection.main.occlusion = id.useOcclusion;
			inst.entity = _entity;
			if (inst.npcData)
			{
				_npcId = inst.npcData.npcId;
			}

			PhysicMode mode = 0;
			if (id.useGravity)
			{
				mode |= PhysicMode.UseGravity;
			}

			if (id.useGeometry)
			{
				mode |= PhysicMode.UseGeometry;
			}

			if (id.useCollide)
			{
				mode |= PhysicMode.UseCollide;
			}

			_entity.physicStatus = (PhysicStatus)mode;
			_entity.navLayer = (short)id.navLayer;
		}
	}
}
