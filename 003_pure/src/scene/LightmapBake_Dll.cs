/*
 * Merges the lightmap textures of every loaded LightmapBake_Dll into the global LightmapSettings,
 * then points each stored renderer at its texture's new index. Awake first resolves each
 * LightInfo's saved index into a texture reference. UpdateLightmapSetting schedules a single
 * coroutine for the next frame, and calls made before it runs share that one rebuild.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using pure.utils.debug;
using pure.utils.memory;
using pure.utils.task;
using Object = UnityEngine.Object;

namespace pure.scene
{
	public abstract class LightmapBake_Dll : MonoBehaviour
	{
		private static CoroutineTask delay;

		/// <summary>
		/// A static delay guard means calls made while an update is pending are merged into it; the
		/// finally block clears the guard even if the rebuild throws.
		/// </summary>
		public static void UpdateLightmapSetting()
		{
			if (delay == null)
			{
				delay = CoroutineTask.StartCoroutine(do_update());
			}
		}

		private static System.Collections.IEnumerator do_update()
		{
			yield return null;
			using var wrap = new RecycleListVO<Texture2D>();

			try
			{
				var baker = FindObjectsOfType<LightmapBake_Dll>();
				var list = wrap.list;
				for (int k = 0; k < baker.Length; k++)
				{
					var maps = baker[k]._lightmaps;
					foreach (var mp in maps)
					{
						// Removes duplicates by reference and keeps first-seen order. For example,
						// bakers holding [A,B] and [B,C] produce [A,B,C], so C ends up at index 2.
						if (!list.Contains(mp))
						{
							list.Add(mp);
						}
					}
				}

				var shd = new LightmapData[list.Count];
				for (var i = 0; i < shd.Length; i++)
				{
					shd[i] = new LightmapData
					{
						lightmapColor = list[i],
					};
				}

				// Replaces the entire global lightmap array, not just this baker's share of it.
				LightmapSettings.lightmaps = shd;

				for (int i = 0; i < baker.Length; i++)
				{
					baker[i].UpdateLightInfo(list);
				}
			}
			catch (Exception e)
			{
				GlobalLogger.Error(e);
			}
			finally
			{
				delay = null;
			}
		}

		[Serializable]
		public class LightInfo
		{
			/// <summary>
			/// 光照 烘培贴图索引
			/// </summary>
			public int lightmapIndex;

			/// <summary>
			/// 光照烘培的图像及偏移
			/// </summary>
			public Vector4 lightmapScaleOffset;

			public MeshRenderer renderer;

			[NonSerialized]
			private Texture2D _lightmap;

			/// <summary>
			/// Applies the saved index directly, without remapping it to the merged list.
			/// </summary>
			internal void ApplyRenderer()
			{
				if (renderer)
				{
					renderer.lightmapIndex = lightmapIndex;  
				}
			}

			/// <summary>
			/// An index outside the array leaves _lightmap unset.
			/// </summary>
			internal void SetLight(Texture2D[] lm)
			{
				if (lightmapIndex >= 0 && lightmapIndex < lm.Length)
				{
					this._lightmap = lm[lightmapIndex];
				}
			}

			/// <summary>
			/// The renderer gets -1 when its texture is not in the merged list.
			/// </summary>
			internal void Update(List<Texture2D> lightmaps)
			{
				if (renderer)
				{
					renderer.lightmapIndex = lightmaps.IndexOf(this._lightmap);
				}
			}
		}

		[SerializeField]
		private LightInfo[] _lightInfos = new LightInfo[0];

		[SerializeField]
		private Texture2D[] _lightmaps;

		public int numLightmaps
		{
			get
			{
				if (_lightmaps == null)
				{
					return 0;
				}

				return _lightmaps.Length;
			}
		}

		public LightInfo[] lightInfos => _lightInfos;

		public void Awake()
		{
			if (_lightInfos != null)
			{
				for (var i = 0; i < _lightInfos.Length; i++)
				{
					_lightInfos[i].SetLight(_lightmaps);
				}
			}
		}

		private void UpdateLightInfo(List<Texture2D> lightmaps)
		{
			for (var i = 0; i < _lightInfos.Length; i++)
			{
				_lightInfos[i].Update(lightmaps);
			}
		}
	}
}
