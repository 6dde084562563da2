using System.ComponentModel;
using pure.utils.dlltools;
using UnityEngine;

namespace dorlabex.mono.guild
{
	/// <summary>
	/// Holds scene data only; the default duration of 1800 s is 30 minutes.
	/// </summary>
	[MonoDll("guildfunc_boss", MonoDllTags.Battlefield)]
	public sealed class GuildFunc_Boss : MonoBehaviour
	{
		// 轮巡间隔 [秒]
		[Description("Duration [sec]")] public int duration = 1800;
		// 各据点 (与 Boss 1:1)
		public GameObject[] position = new GameObject[0];
		// 各据点 Boss (index 与 position 对齐)
		public GameObject[] bosses = new GameObject[0];
	}
}
