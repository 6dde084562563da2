/*
 * The any-state kind: it reads its id, reader fields and transitions, and hands out pooled
 * RpxState_Any runtimes.
 */
using System.Collections.Generic;
using pure.refactor.serialize;
using pure.stateMachine.builtin;

namespace pure.stateMachine.machine
{
	[Cpx]
	public class CpxState_Any:CpxState
	{
		internal override RpxState GetRuntime()
		{
			return RpxPool<RpxState_Any>.Get().SetSource(this);
		}
		
		internal override void BackPool(RpxState r)
		{
			if (r is RpxState_Any rs)
				RpxPool<RpxState_Any>.Release(rs);
		}
		
		internal override void ReadByte(IByteReader bytes, IList<string> stringPool, string file)
		{
			uuid = bytes.ReadLong();
			srcFile = file;
			CpxMachineFactory.Read(this, MachineKey.kStateAny, bytes, stringPool);
			ReadTransition(bytes, stringPool, file);
		}

		/// <summary>
		/// True when the transition is marked oneway and its destination can reach the given state
		/// through transitions.
		/// </summary>
		internal bool IsOneWayTransition(CpxTransition transition, CpxState to)
		{
			return transition.onewayLock && transition.destiny.CanReach(to);
		}
	}
}
