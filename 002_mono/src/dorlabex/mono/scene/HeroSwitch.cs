/*
 * Each time the component is enabled, shows only the objects whose career matches the current
 * career id from BridgeCallEntity and hides the rest. Disabling hides all of them.
 */
using System;
using game.lua;
using pure.refactor;
using pure.utils.memory;
using UnityEngine;

namespace dorlabex.mono.scene
{
	public class HeroSwitch : MonoBehaviour
	{
		[Serializable]
		public struct PairUnit
		{
			public int career;
			public GameObject go;
		}

		public PairUnit[] units = new PairUnit[0];

		// --- Method --------------------------------

		public void OnEnable()
		{
			var curr = BridgeCallEntity.careerId;
			foreach (var unit in units)
			{
				GameObjectUtils.SetActive(unit.go, unit.career == curr);
			}
		}

		// ------------------------------------
		public void OnDisable()
		{
			foreach (var u in units)
			{
				GameObjectUtils.SetActive(u.go, false);
			}
		}
	}
}
