/*
 * Runtime driver for a loaded controller: it creates one RpxMachine per source machine as numbered
 * layers and updates them each frame. Parameters and blackboard are read from the root of the
 * controller chain, so nested controllers share them. A source change requested during an update
 * is deferred to the start of the next UpdateNow. Applying it exits the old machines, resets
 * parameters and blackboard, and enters the new ones.
 */
using System;
using pure.utils.debug;

namespace pure.stateMachine.machine
{
	public sealed class RpxController: RpxCore
	{
		public bool isDebuging;
		
		public CpxController source { get; private set; }
		public Blackboard blackboard => GetRoot()._bb;
		public int machineCount => source.machines.Length;
		
		private RpxParameter _param = new RpxParameter();
		private Blackboard _bb = new Blackboard();
		
		private RpxMachine[] _machines;
		
		public RpxParameter GetParam()
		{
			return GetRoot()._param;
		}
		
		/// <summary>
		/// Follows controller links upward until it reaches one with no controller.
		/// </summary>
		public RpxController GetRoot()
		{
			RpxController c = this;
			while (c.controller != null)
				c = c.controller;
			return c;
		}
		
		private bool _updating;
		private CpxController _nextcpx;

		public void ChangeSource(CpxController src)
		{
			if (src == null || src == source)
				return;
			
			// If several requests arrive during one update, only the latest is applied.
			_nextcpx = src;
			if (!_updating)
				change_next();
		}

		private void change_next()
		{
			if (_nextcpx == null)
				return;
			clear_current_machines();

			_param.Set(_nextcpx);
			_bb.Clear();
			source = _nextcpx;
			_nextcpx = null;
			// An exception while entering is logged by message only, and the watch hook still
			// fires.
			try {
				Enter();
			}catch (Exception e){
				GlobalLogger.Error(e.Message);
			}
			finally
			{
				_nextcpx = null;
				CpxMachineFactory.StartWatch(this);
			}
		}

		public void AddListener(int ly, Action<string, string> act)
		{
			RpxMachine m = GetMachineAt(ly);
			m?.AddListener(act);
		}
		
		public void RemoveListener(int ly, Action<string, string> act)
		{
			RpxMachine m = GetMachineAt(ly);
			m?.RemoveListener(act);
		}

		public override void Enter()
		{
			_machines = new RpxMachine[source.machines.Length];
			for (int i = 0; i < _machines.Length; i++)
			{
				_machines[i] = RpxMachine.Get(source.machines[i]);
				_machines[i].Set(entity, machine, this);
				_machines[i].layer = i;
				_machines[i].Enter();
			}
		}
		
		public override void UpdateNow(double now)
		{
			if (_machines == null)
				return;

			change_next();

			try
			{
				// While this flag is set, ChangeSource calls made from inside machine updates wait
				// for the next UpdateNow.
				_updating = true;
				for (int i = 0; i < _machines.Length; i++)
				{
					_machines[i]?.UpdateNow(now);
				}
			}
			catch (Exception e)
			{
				GlobalLogger.Error(e);
				throw;
			}
			finally
			{
				_updating = false;
			}
		}
		
		public RpxMachine GetMachineAt(int index)
		{
			if (_machines == null)
				return null;
			if (index < 0 || index >= _machines.Length)
				return null;
			return _machines[index];
		}
		
		public RpxState GetRunningStateAt(int machineIndex)
		{
			RpxMachine m = GetMachineAt(machineIndex);
			return m?.GetRunningState();
		}
		
		private void clear_current_machines()
		{
			if (_machines != null)
			{
				for (int i = 0; i < _machines.Length; i++)
				{
					_machines[i]?.Exit();
				}
				_machines = null;
			}
		}
		
		public override void Exit()
		{
			clear_current_machines();
			_param.Clear();
			_bb.Clear();
			_machines = null;
			source = null;
			_nextcpx = null;
			base.Exit();
			CpxMachineFactory.StopWatch(this);
		}
	}
}
