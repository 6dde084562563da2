using System;
using pure.refactor;
using pure.utils.dlltools;
using UnityEngine;

namespace dorlabex.mono.ancientwar
{
	/// <summary>
	/// Configuration only: each group ties an AncientWarNpc id to a scene region object and that
	/// region's id.
	/// </summary>
	[MonoDll("ancientwarfunc_main", MonoDllTags.Battlefield)]
	public sealed class AncientWarFunc_Main : MonoBehaviour
	{
		/// <summary>
		/// NPC 组配置
		/// </summary>
		[Serializable]
		public struct NpcGroup
		{
			/// <summary>
			/// AncientWarNpc 配置表 ID (主键)
			/// </summary>
			[Excel("AncientWarNpc")] public int npcGroupId;
			/// <summary>
			/// 关联场景区域对象
			/// </summary>
			public GameObject region;
			/// <summary>
			/// 场景区域 regionid
			/// </summary>
			public long regionId;
		}

		/// <summary>
		/// 场景 NPC 组
		/// </summary>
		public NpcGroup[] group = new NpcGroup[0];
	}
}
