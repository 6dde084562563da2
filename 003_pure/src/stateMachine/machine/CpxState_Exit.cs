/*
 * The exit-state kind, read the same way as the other states. Its private runtime has an empty
 * UpdateNow, so it does no work on update.
 */
using System.Collections.Generic;
using pure.refactor.serialize;
using pure.stateMachine.builtin;

namespace pure.stateMachine.machine
{
	[Cpx]
	public class CpxState_Exit : CpxState
	{
		private sealed class Runtime : RpxState
		{
			public override void UpdateNow(double now)
			{
			}
		}

		internal override RpxState GetRuntime()
		{
			return RpxPool<Runtime>.Get().SetSource(this);
		}

		internal override void BackPool(RpxState r)
		{
			if (r is Runtime rs)
				RpxPool<Runtime>.Release(rs);
		}

		internal override void ReadByte(IByteReader bytes, IList<string> stringPool, string file)
		{
			uuid = bytes.ReadLong();
			srcFile = file;
			CpxMachineFactory.Read(this, MachineKey.kStateExit, bytes, stringPool);
			ReadTransition(bytes, stringPool, file);
		}
	}
}
