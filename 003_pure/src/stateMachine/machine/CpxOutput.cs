/*
 * Behavior output carrying an internal priority value.
 */
using pure.behavior;

namespace pure.stateMachine.machine
{
	public class CpxOutput: IBehaviorOutput
	{
		internal int priority;
	}
}
