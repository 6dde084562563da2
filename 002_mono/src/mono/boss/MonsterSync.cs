using pure.utils.memory;
using UnityEngine;

namespace mono.boss
{
	/// <summary>
	/// Scene component through which Lua shows the synced monsters: bit i of the mask shows
	/// monsters[i] (up to 64). The last one awoken is the one BridgeMonsterSync drives.
	/// </summary>
	public class MonsterSync : MonoBehaviour
	{
		public GameObject[] monsters = new GameObject[0];

		protected void Awake()
		{
			BridgeMonsterSync.instance = this;
		}

		public void SetMask(long mask)
		{
			for (int i = 0, n = Mathf.Min(monsters.Length, 64); i < n; ++i)
			{
				GameObjectUtils.SetActive(monsters[i], (mask & (1L << i)) != 0);
			}
		}
	}
}
