using pure.utils.input;
using UnityEngine;

namespace game.ai.entity
{
	/// <summary>
	/// One player operation, kept by OperationCollection in the slot of its code. code is the
	/// opcode as an int and action the io as an int, so a slot holds an operation only while both
	/// its code matches and its io is set.
	/// </summary>
	public struct OperationVO
	{
		/// <summary>
		/// One slot per OperationCode.
		/// </summary>
		public static readonly int SIZE = System.Enum.GetValues(typeof(OperationCode)).Length;

		public OperationCode opcode;
		public OperationSource opsource;
		public IOAction io;
		public Vector3 world;
		public int slot;
		public int slotSet;
		public long frame;

		public int code
		{
			get => (int) opcode;
			set => opcode = (OperationCode) value;
		}

		public int action => (int) io;
	}
}
