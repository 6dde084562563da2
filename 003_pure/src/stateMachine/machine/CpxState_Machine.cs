/*
 * A state that holds a nested machine. After its own reader fields, it reads a child block into
 * machine, links that machine back to this state and then reads its transitions.
 */
using System.Collections.Generic;
using pure.refactor.serialize;
using pure.stateMachine.builtin;

namespace pure.stateMachine.machine
{
	[Cpx]
	public class CpxState_Machine : CpxState
	{
		public CpxMachine machine = new CpxMachine();

		internal override RpxState GetRuntime()
		{
			return RpxPool<RpxState_Machine>.Get().SetSource(this);
		}

		internal override void BackPool(RpxState r)
		{
			if (r is RpxState_Machine rs)
				RpxPool<RpxState_Machine>.Release(rs);
		}
		
		internal override void ReadByte(IByteReader bytes, IList<string> stringPool, string file)
		{
			srcFile = file;
			uuid = bytes.ReadLong();
			CpxMachineFactory.Read(this, MachineKey.kStateMachine, bytes, stringPool);
	
			IByteReader child1 = bytes.ReadChild();
			machine.ReadByte(child1, stringPool, file);
			machine.parent = this;
			ReadTransition(bytes, stringPool, file);
		}
	}
}
