/*
 * Always passes and logs a warning on every check; the compare field is never read.
 */
using pure.stateMachine.machine;
using pure.utils.debug;

namespace pure.stateMachine.builtin
{
	[CpxCondition("conditionCpxInited")]
	public class CpxCondition_IsCpxInited : CpxCondition
	{
		public bool compare;

		protected override bool CheckValidate(in TransitionContext ctx)
		{
			GlobalLogger.Warn("CpxCondition_IsCpxInited is depreciated");
			return true;
		}
	}
}
