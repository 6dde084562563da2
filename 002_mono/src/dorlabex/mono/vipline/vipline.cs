/*
 * Unity component holding one public int field named test, with no behavior of its own.
 */
using pure.utils.memory;
using UnityEngine;
using UnityEngine.EventSystems;

namespace dorlabex.mono.vipline
{
	// ============================================
	public sealed class VipLine : MonoBehaviour
	{
		public int test;


		// ------------------------------------
		private void Awake()
		{
		}

		// ------------------------------------
		private void OnDestroy()
		{
		}
	}
}
