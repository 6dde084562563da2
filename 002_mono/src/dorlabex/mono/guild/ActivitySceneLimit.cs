/*
 * Scene component that stores a list of ids from the Activity table, tagged as a Battlefield
 * MonoDll.
 */
using pure.refactor;
using pure.utils.dlltools;
using UnityEngine;

namespace dorlabex.mono.guild
{
	[MonoDll("activity_limit", MonoDllTags.Battlefield)]
	public sealed class ActivitySceneLimit : MonoBehaviour
	{
		[Excel("Activity")] public int[] activity = new int[0];
	}
}
