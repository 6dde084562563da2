/*
 * Tests a state-machine parameter, found by paramId in control.source, against threshold. Bool
 * parameters always use equality, while Float and Int use compare. A trigger passes when its
 * counter exceeds the value last recorded in the blackboard under this condition's uuid. An
 * unknown paramId or parameter type fails.
 */
using pure.stateMachine.machine;
using pure.utils.enumeration;
using pure.utils.mathTools;

namespace pure.stateMachine.builtin
{
	/// <summary>
	/// machine 参数在满足条件时，跳转状态
	/// </summary>
	[CpxCondition("parameterchecker")]
	public class CpxCondition_Parameter : CpxCondition
	{
		public long paramId;
		public float threshold;
		public ValueCompareType compare;

		protected override void OnRead()
		{
			// Registers paramId with the owning transition when the condition is read.
			transiton.MarkCheckParameter(paramId);
		}

		protected override bool CheckValidate(in TransitionContext ctx)
		{
			var control = ctx.control;
			if (!control.source.TryGet(paramId, out var prop))
			{
				return false;
			}

			var rt = control.GetParam();
			return prop.type switch
			{
				CpxParameterType.Bool => rt.GetFloat(prop.nameHash).Compare(threshold, ValueCompareType.Equal),
				CpxParameterType.Float => rt.GetFloat(prop.nameHash).Compare(threshold, compare),
				CpxParameterType.Int => rt.GetFloat(prop.nameHash).Compare(threshold, compare),
				CpxParameterType.Trigger => check_trigger(control.blackboard, rt, prop),
				_ => false
			};
		}

		/// <summary>
		/// Records the new counter value so each increase fires only once. For example, with a
		/// stored value of 2 and a counter of 3 it returns true and stores 3, and the next check at
		/// 3 returns false.
		/// </summary>
		private bool check_trigger(Blackboard bb, RpxParameter param, CpxParameter prop)
		{
			var value = param.GetTrigger(prop.nameHash);
			var record = bb.TryGet<int>(uuid, out var val) ? val : 0;
			var rt = value > record;
			if (value > record)
			{
				bb.Set(uuid, value);
			}
			return rt;
		}
	}
}
