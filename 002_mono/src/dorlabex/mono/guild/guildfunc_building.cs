/*
 * Scene component that pairs GuildBuild table ids with scene objects, one BuildPosition per
 * building, tagged as a Battlefield MonoDll.
 */
using System;
using pure.refactor;
using pure.utils.dlltools;
using UnityEngine;

namespace dorlabex.mono.guild
{
	[MonoDll("guildfunc_building", MonoDllTags.Battlefield)]
	public sealed class GuildFunc_Building : MonoBehaviour
	{
		[Serializable]
		public struct BuildPosition
		{
			[Excel("GuildBuild")]
			public int build;

			public GameObject position;
		}

		public BuildPosition[] builds = new BuildPosition[0];
	}
}
