/*
 * Serializable pairing of a Unity key code with an integer slot, defaulting to Alpha0 and slot 0.
 */
using System;

namespace pure.utils.input
{
	[Serializable]
	public struct KeySLotPair
	{
		public UnityEngine.KeyCode keycode;
		public int slot;

		public KeySLotPair(UnityEngine.KeyCode k = UnityEngine.KeyCode.Alpha0, int s = 0)
		{
			keycode = k;
			slot = s;
		}
	}
}
