/*
 * Timed buff that shows a scene effect prefab pinned to the camera focus. Entering only creates
 * the loading iterator, and each update advances it by one step. Once loading finishes, the pooled
 * instance is rotated once to face the given angle. It then follows the camera focus position
 * every update until exit returns it to the pool.
 */
using System.Collections;
using game.ai.entity;
using game.cam;
using game.manager;
using pure.assetdb;
using pure.scene.asset;
using pure.stateMachine;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;

namespace game.ai.auxliliary
{
	public class AuxBuff_SceneFx : TimeoutAuxiliary, IAuxBuff
	{
		private readonly Vector2 _angle;
		private readonly string _prefab;

		public long buffId { get; }
		public AuxBuff_SceneFx(long buffId, double due,Vector2 angle,string prefab) : base(due)
		{
			this.buffId = buffId;
			_prefab = prefab;
			_angle = angle;
		}

		private GameObject _go;
		private IEnumerator _loading;
		protected override void OnEnter()
		{
			_loading = load();
		}

		private IEnumerator load()
		{
			var loader = new PrefabLoader();
			var iter = loader.Read(_prefab, AssetLife.SceneLife);
			while(iter.MoveNext()) yield return null;
			var prefab = loader.prefab;
			if(prefab)
			{
				_go = GameObjectPool.Get(prefab, LifeMode.SceneLife);
				GameObjectUtils.SetActive(_go, true);
				var fx = _go.GetComponent<FxBulletPrefab_Dll>();
				if(fx)
					fx.Play();
				var rotation = Quaternion.LookRotation(_angle.ToVec3());
				_go.transform.rotation = rotation;
			}
		}

		protected override void OnUpdate(double now)
		{
			if(_loading != null)
			{
				if(!_loading.MoveNext())
					_loading = null;
			}

			// Position is written only after loading is done and a prefab was found; with no
			// camera controller the effect stays where it was.
			if(_loading == null && _go)
			{
				var world = SceneCenter.camCtrl;
				if(world != null)
					_go.transform.position = world.focusPosition;
			}
		}

		protected override void OnExit()
		{
			if(_go)
				GameObjectPool.Back(_go);
			_go = null;
		}
	}
}
