/*
 * A condition that always passes, whatever the context.
 */
using pure.stateMachine.machine;

namespace pure.stateMachine.builtin
{
	[CpxCondition("conditionAny")]
	public class CpxCondition_Any : CpxCondition
	{
		protected override bool CheckValidate(in TransitionContext ctx)
		{
			return true;
		}
	}
}
