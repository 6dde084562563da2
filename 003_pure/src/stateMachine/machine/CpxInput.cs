/*
 * Bundles the state, machine, controller and entity that behavior code runs against, and exposes
 * the controller's blackboard and parameters in the IBehaviorInput shape; the time scale is always
 * one and the mode always Normal.
 */
using System;
using pure.behavior;
using pure.utils.timeScale;

namespace pure.stateMachine.machine
{
	public class CpxInput: IBehaviorInput
	{
		public RpxState state;
		public RpxMachine machine;
		public RpxController control;
		public IEntity entity;

		public double now { get; set; }
	
		public Blackboard blackboard => control?.blackboard;

		public BtWorkData workData { get; set; }
		public ProcessMode mode => ProcessMode.Normal;

		public TimeScale GetTimeScale()
		{
			return TimeScale.one;
		}
	
		public RpxParameter GetParam()
		{
			return control?.GetParam();
		}

		public T GetEntity<T>() where T: class
		{
			if (!(entity is T t))
				throw new Exception($"{entity} is not {typeof(T).Name}");
			return t;
		}
	}
}
