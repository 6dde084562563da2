/*
 * A named machine parameter with a type and a default value, loaded from bytes.
 */
using System.Collections.Generic;
using pure.refactor.serialize;
using pure.stateMachine.builtin;

namespace pure.stateMachine.machine
{
	[Cpx]
	public class CpxParameter: CpxCore
	{
		public string name;
		public int nameHash;
		
		public CpxParameterType type;
		public float defaultValue;

		internal void ReadByte(IByteReader bytes, IList<string> stringPool, string file)
		{
			uuid = bytes.ReadLong();
			CpxMachineFactory.Read(this, MachineKey.kParameter, bytes, stringPool);
			srcFile = file;

			// nameHash is the key later passed to RpxParameter.GetFloat; it is computed after the
			// registered reader has filled in name.
			nameHash = name.GetHashCode();
		}
		
	}
}
