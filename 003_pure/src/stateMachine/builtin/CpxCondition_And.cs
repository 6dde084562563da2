/*
 * Passes when the AND of all children's IsValidate equals compare. Null children count as false
 * and an empty array as true. Evaluation stops at the first child that fails.
 */
using pure.stateMachine.machine;

namespace pure.stateMachine.builtin
{
	[CpxCondition("condition:and")]
	public class CpxCondition_And : CpxCondition
	{
		public bool compare;

		protected override bool CheckValidate(in TransitionContext ctx)
		{
			var output = result(in ctx);
			return output == compare;
		}

		private bool result(in TransitionContext ctx)
		{
			if (children == null)
			{
				return false;
			}
			for (var i = 0; i < children.Length; i++)
			{
				if (!children[i].IsValidate(in ctx))
				{
					return false;
				}
			}
			return true;
		}
	}
}
