/*
 * Loads a prefab from an asset pointer and shows an instance of it under this object. OnEnter only
 * creates the loading iterator, and each Render call advances it one step, so loading progresses
 * only while Render is called. When loading finishes, the instance is placed at the local origin.
 * OnExit destroys the instance, releases the scene-lifetime prefab reference and unloads unused
 * resources.
 */
using game.mono.mono;
using pure.assetdb;
using pure.refactor;
using pure.utils.debug;
using pure.utils.memory;
using UnityEngine;

namespace game.ui
{
	public abstract class SpaceExtra_Dll : MonoBehaviour
	{
		[AssetPtr(typeof(GameObject))]
		[JetBrains.Annotations.PublicAPI]
		public AssetPtr asset;

		[JetBrains.Annotations.PublicAPI]
		public bool instantLoad;


		System.Collections.IEnumerator _loading;

		GameObject _inst;

		public void OnEnter()
		{
			_loading = load();
		}

		System.Collections.IEnumerator load()
		{
			var l = new PrefabLoader();
			System.Collections.IEnumerator e;
			if (instantLoad)
			{
				e = l.Read(asset, AssetLife.SceneLife);
				while (e.MoveNext())
					yield return null;
			}
			else
			{
				e = l.Load(asset, AssetLife.SceneLife);
				while (e.MoveNext())
					yield return null;
			}
			// A missing prefab is logged and leaves no instance.
			if (!l.prefab)
			{
				GlobalLogger.Error(asset.file + " lost");
				yield break;
			}
			_inst = Object.Instantiate(l.prefab);
			_inst.transform.SetParent(transform, worldPositionStays: false);
			_inst.transform.localPosition = Vector3.zero;
			GameObjectUtils.SetActive(_inst, active: true);
		}

		public void Render()
		{
			if (_loading != null && !_loading.MoveNext())
			{
				_loading = null;
			}
		}

		public void OnExit()
		{
			if (_inst)
			{
				GameObjectUtils.DestroyImmediate(_inst);
			}
			AssetDB.instance.SelectOne<Asset_Prefab>(AssetType.Prefab, asset)?.ReleaseAsset(AssetLife.SceneLife);
			_inst = null;
			Resources.UnloadUnusedAssets();
		}
	}
}
