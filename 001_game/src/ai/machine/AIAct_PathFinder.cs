/*
 * Runs navigation path finding on a worker thread, using the start and destination stored on the
 * blackboard, and writes the result back as path info. OnUpdate keeps returning the context status
 * until the worker's finally block marks it complete. It expects an earlier step, such as the path
 * source pickup action, to have stored the source data.
 */
using game.ai.entity;
using pure.behavior;
using pure.database.tree;
using pure.physic;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.utils.debug;
using pure.utils.task;
using game.ai.machine.vo;
using game.physic;

namespace game.ai.machine
{
	[CpxAction("pathfind")]
	public class AIAct_PathFinder : CpxAction
	{
		protected override void OnStart(CpxInput input, CpxOutput output)
		{
			var ctx = GetContext<RpxZero>(input);
			if (input.control.blackboard.TryGet(AIMachineParameter.BB_PATH_SOURCE_DATA, out PathSourceData data))
			{
				// The entity, data, controller and context are handed to the worker, so the search
				// runs outside the update call.
				ThreadSystem.Run(find_path, input.GetEntity<IModelEntity>(), data, input.control, ctx);
			}
			else
			{
				GlobalLogger.Error("not path vo found");
				input.control.blackboard.Remove(AIMachineParameter.BB_PATH_INFO);
				ctx.status = CompStatus.COMPLETE;
			}
		}

		private static void find_path(IModelEntity model, PathSourceData vo, RpxController controller, IBTContext ctx)
		{
			try
			{
				var r = model.radius;
				var nav = model.navScene;
				var context = new PathFindContext
				{
					source = vo.start, destiny = vo.destiny, radius = r, loopAdd = model.data.pathFindLoopAdd
				};
				// Only bit 0 of the returned result is tested; when it is clear, this call writes
				// no path info.
				if (((int)nav.FindPath(context, out var results) & 1) != 0)
				{
					controller.blackboard.Set(AIMachineParameter.BB_PATH_INFO, results);
				}
			}
			catch (System.Exception e)
			{
				GlobalLogger.Error(e);
				controller.blackboard.Remove(AIMachineParameter.BB_PATH_INFO);
			}
			finally
			{
				// Runs after success, failure and exception alike, so the node cannot stay running
				// once the worker ends.
				ctx.status = CompStatus.COMPLETE;
			}
		}

		protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
		{
			var ctx = GetContext<RpxZero>(input);
			return ctx.status.Get();
		}
	}
}
