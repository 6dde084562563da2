/*
 * Dumps an entity's state machines for debugging. Each tick it writes the controller source id,
 * the name and running state of each machine, and the operation mode into one warning log entry.
 */
using System.Text;
using game.ai.entity;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.ticker;
using UnityEngine;

namespace game.ai.client
{
	public class Aux_MachineProfile : IAuxInternalTick
	{
		private IModelEntity _entity;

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

		private readonly StringBuilder _content = new StringBuilder();

		void ITicker.Tick(double now)
		{
			_content.Clear();
			var runtimeController = _entity.runtimeController;
			// With no controller, nothing is logged that tick.
			if (runtimeController == null) return;
			if (runtimeController.source != null)
			{
				// A null source id prints as an empty line.
				_content.AppendLine(runtimeController.source.id ?? "");
			}

			//machines
			for (int i = 0; i < runtimeController.machineCount; i++)
			{
				var machine = runtimeController.GetMachineAt(i);
				_content.AppendLine($"machine [{i}] : {machine.sourceMachine.name}");
				var state = machine.GetRunningState();
				if (state != null)
				{
					_content.AppendLine("\t state : " + state.source.stateName);
				}
				else
				{
					_content.AppendLine("\t state : null");
				}
			}

			_content.AppendLine($"operation:{_entity.opMode}");
			Debug.LogWarning(_content.ToString());
		}
	}
}
