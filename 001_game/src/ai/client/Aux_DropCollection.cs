/*
 * Auto-collects drops for the owning entity. While the bridge reports auto pick as on, it scans
 * every entity at most once per second, keeps those that pass both the SelfOnly and the Auto drop
 * checks, and calls Pick on each one.
 */
using System;
using System.Collections.Generic;
using game.ai.entity;
using game.lua;
using game.manager;
using pure.stateMachine;
using pure.ticker;
using game.mono.data;

namespace game.ai.client
{
	public class Aux_DropCollection : IAuxInternalTick
	{
		public readonly HashSet<IModelEntity> drops = new HashSet<IModelEntity>();
		public IModelEntity target;
		private IModelEntity _entity;
		private double _picktime;
		private HashSet<IModelEntity> _autos = new HashSet<IModelEntity>();
		public bool autoPick { get; private set; }

		/// <summary>
		/// Rejects null, disposing, self, InActivate-mode, non-drop and already listed entities
		/// before deferring to the drop's own check.
		/// </summary>
		public bool Check(IModelEntity m, DropCheckMode mode)
		{
			if (m == null || m.willDispose || m == _entity)
			{
				return false;
			}

			if (m.mode >= ActionMode.InActivate && m.mode <= ActionMode.InActivate)
			{
				return false;
			}

			if (m.entityType.ContainsBit(EntityType.Drop) == false)
			{
				return false;
			}

			if (!(m.data is Aux_Drop drop))
			{
				return false;
			}

			if (drops.Contains(m))
			{
				return false;
			}

			return drop.Check(_entity, mode);
		}

		public void Purge()
		{
			drops.RemoveWhere(o => o.willDispose || o.isDisposed);
		}

		void IAuxiliary.SetEntity(IEntity entity)
		{
			_entity = (IModelEntity)entity;
		}

		void IAuxiliary.Enter()
		{
		}

		void IAuxiliary.Exit()
		{
		}

		void ITicker.Tick(double now)
		{
			autoPick = BrigeAutoFight.GetAutoPickDrop();
			update_auto(now);
		}

		private void update_auto(double now)
		{
			if (!autoPick) return;
			// Throttles the scan, so a scan at 10.2 sets the next one to 11.2.
			if (now < _picktime) return;
			_picktime = now + 1;

			// Both sets are rebuilt on each scan, so the Contains test in Check only rejects
			// duplicates within one scan.
			drops.Clear();
			_autos.Clear();

			var manager = EntityManager.everyOne;
			foreach (var o in manager)
			{
				var te = o as IModelEntity;
				if (te == null) continue;
				if (Check(te, DropCheckMode.SelfOnly))
				{
					if (Check(te, DropCheckMode.Auto))
					{
						_autos.Add(te);
						drops.Add(te);
					}
				}
			}

			foreach (var a in _autos)
			{
				((Aux_Drop)a.data).Pick(_entity);
			}
		}
	}
}
