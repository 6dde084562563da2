/*
 * Passes when the OR of all children's IsValidate equals compare. Null children count as true and
 * an empty array as false. Evaluation stops at the first child that passes.
 */
using pure.stateMachine.machine;

namespace pure.stateMachine.builtin
{
	[CpxCondition("condition:or")]
	public class CpxCondition_Or : CpxCondition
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
				return true;
			}
			for (var i = 0; i < children.Length; i++)
			{
				if (children[i].IsValidate(in ctx))
				{
					return true;
				}
			}

			return false;
		}
	}
}
