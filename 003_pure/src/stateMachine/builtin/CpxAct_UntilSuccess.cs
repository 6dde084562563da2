/*
 * Maps a child's status to loop control: Running keeps going, Success finishes the loop, Failure
 * restarts it, and any other value throws.
 */
using System;
using pure.behavior;
using pure.stateMachine.machine;

namespace pure.stateMachine.builtin
{
	/// <summary>
	/// 满足条件时才结束的循环
	/// </summary>
	[CpxAction("deco:untilSuccess")]
	public class CpxAct_UntilSuccess : CpxAct_Until
	{
		protected override UntilStatus Check(BehaviorStatus ctx)
		{
			return ctx switch
			{
				BehaviorStatus.Running => UntilStatus.Running,
				BehaviorStatus.Success => UntilStatus.Done,
				BehaviorStatus.Failure => UntilStatus.Reset,
				_ => throw new ArgumentOutOfRangeException()
			};
		}
	}
}
