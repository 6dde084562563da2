/*
 * Defines a ScriptableObject asset, created from an asset menu entry, holding entries that pair a
 * color string with a GameObject.
 */
using UnityEngine;

namespace mono.data
{
	[CreateAssetMenu (menuName = "Create Drop Quality Effect Set")]
	public sealed class DropQualitySetting : ScriptableObject
	{
		[System.Serializable]
		public class DropQuality
		{
			public string color;
			public GameObject go;
		}
		public DropQuality[] qualities = new DropQuality[0];
	}
}
