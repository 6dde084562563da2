/*
 * Holds data for entities driven by the server. SetEntity flags the entity as server controlled,
 * SetNpcInfo applies NPC instance data, and each tick keeps the Follow target on the entity whose
 * id is in owner. Most data flags are fixed, mode times are not stored, and GetModeTime returns 0.
 */
using System;
using game.ai.auxliliary;
using game.ai.entity;
using game.manager;
using game.mono.data;
using game.mono.data.npc;
using game.ui;
using pure.lua;
using pure.stateMachine;
using pure.ticker;
using XLua;

namespace game.ai.client
{
	public class Aux_ServerData : IAux_NpcData, IAuxInternalTick
	{
		private IModelEntity _entity;
		private NpcInstance_Dll _inst;
		public long owner;
		private int _npcId;

		int IAux_Data.pathFindLoopAdd => 0;
		int IAux_Data.careerId => 0;
		/// <summary>
		/// Reports false once the entity is missing, being disposed or dead.
		/// </summary>
		bool IAux_Data.active
		{
			get
			{
				if (_entity == null || _entity.willDispose)
				{
					return false;
				}

				if (_entity.mode == ActionMode.Dead)
				{
					return false;
				}

				return true;
			}
		}

		bool IAux_Data.canPush => true;
		bool IAux_Data.canHitFly => true;
		public NpcType npcType => _inst ? _inst.npcType : NpcType.None;
		private bool _showBloodFly = true;
		bool IAux_Data.showBloodFly => _showBloodFly;
		HitMode IAux_Data.hitMode => (HitMode)0;
		float IAux_Data.dieAwayPossibility => 0f;
		AssistData IAux_Data.assist => null;

		int IAux_NpcData.npcId => _npcId;

		Relation IAux_Relation.GetRalationTo(IModelEntity target)
		{
			if (_entity == target)
			{
				return Relation.Self;
			}
			else
			{
				// Only when this entity's type equals Host exactly does it report a relation,
				// taken from the target's NPC data; any other case yields None.
				if (_entity.entityType == EntityType.Host) //主角对于其他人来说的关系
				{
					var aux = target.GetAttach<Aux_ServerData>();
					if (aux != null &&
					    (bool)aux._inst)
						return aux._inst.npcData.relation;

					return Relation.None;
				}

				return Relation.None;
			}
		}

		void IAux_Data.EnterAttack()
		{
		}

		void IAux_Data.SetModeTime(ActionMode mode, double time)
		{
		}

		double IAux_Data.GetModeTime(ActionMode mode)
		{
			return 0;
		}

		/// <summary>
		/// _inst is stored before the validity check, so an invalid instance still replaces the
		/// previous one. The rest of the setup runs only for entities with the Npc bit.
		/// </summary>
		public void SetNpcInfo(NpcInstance_Dll inst)
		{
			_inst = inst;
			if (inst == false)
			{
				return;
			}

			inst.entity = _entity;
			if ((_entity.entityType & EntityType.Npc) != 0)
			{
				// Reuses an existing label aux or attaches a new one, so repeated calls add labels
				// to the same collection.
				var label = _entity.GetAttach<Aux_Labels>() ?? _entity.Attach(new Aux_Labels());
				if ((bool)inst.npcData)
				{
					label.AddLabel(inst.npcData.labels);
					_entity.relation = inst.npcData.relation;
					_npcId = inst.npcData.npcId;
				}

				label.AddLabel(inst.extraLabels);

				if ((bool)inst.mapIcon)
				{
					_entity.mapGenerator = inst.mapIcon;
					MapManager.Add(_entity);
				}
				
				_showBloodFly = inst.initData.showBloodFly;
				_entity.interactive = inst.initData.interactive;
				_entity.focusable = inst.initData.focusable;
				_entity.npcType = inst.npcType;

				var nearby = inst.nearbyData;
				// Nearby data is applied only when it is active.
				if (nearby != null)
				{
					if (nearby.isActive)
						_entity.nearbyData = nearby;
				}

				_entity.actionCollection.Set(_inst.actions);

				// The Lua hook receives the entity id, the instance and its NPC type as an int,
				// and it is skipped when the script does not resolve.
				LuaFunction lua = LuaManager.Require<LuaFunction>("npcdefine_serverdata");
				if (lua != null)
				{
					lua.Action(_entity.id, inst, (int)_inst.npcType);
				}
			}
		}

		void IAuxiliary.SetEntity(IEntity en)
		{
			_entity = en as IModelEntity;
			if (_entity == null)
			{
				// Throws here because every other member relies on _entity being a model entity.
				throw new Exception("entity is not IModelEntity");
			}

			_entity.serverControl = true;
		}

		void IAuxiliary.Enter()
		{
		}

		void IAuxiliary.Exit()
		{
		}

		private void update_owner()
		{
			// An owner of 0 means no owner, and the lookup runs only when the Follow slot id
			// differs from owner.
			if (owner != 0 && _entity.targets.GetSlot(TargetType.Follow).id != owner)
			{
				IModelEntity model = EntityManager.Find<IModelEntity>(owner);
				_entity.targets.Set(TargetType.Follow, model);
			}
		}

		void ITicker.Tick(double now)
		{
			update_owner();
		}
	}
}
