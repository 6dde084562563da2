/*
 * Ticking auxiliary that drives skill target placement for its entity. Each tick it first finishes
 * any pending indicator prefab load, then syncs with the attack collection's current locate
 * action. It aims the location from the latest Locate input, clamped to the action's maximum
 * range. It commits the location when a LocateEnd input for the same slot arrives. The indicator
 * object is pooled and returned whenever the action changes or the auxiliary exits.
 */
using System.Collections;
using game.ai.entity;
using game.manager;
using game.mono;
using game.physic;
using game.ui;
using pure.assetdb;
using pure.scene.asset;
using pure.stateMachine;
using pure.utils.debug;
using pure.utils.memory;
using UnityEngine;

namespace game.ai.auxliliary
{
	public class Aux_SkillLocate : IAuxInternalTick, IAuxiliary
	{
		private IModelEntity _entity;
		private client.Action_SkillLocate _vo;
		private ISkillLocateIndicator _locater;
		private Vector3 _offset;
		private long _frame;
		private IEnumerator _loading;

		void IAuxiliary.SetEntity(IEntity entity)
		{
			_entity = entity as IModelEntity;
		}

		void IAuxiliary.Enter()
		{
		}

		void IAuxiliary.Exit()
		{
			release();
		}

		private void release()
		{
			if (_locater != null)
				GameObjectPool.Back(_locater.gameObject);
			_locater = null;
		}

		private void set_vo(client.Action_SkillLocate vo)
		{
			if (_vo == vo)
				return;
			_vo = vo;
			_offset = Vector3.zero;
			release();
			// Recording the frame lets try_end skip the frame in which the action started.
			_frame = _entity.time.frame;
			if (!_vo)
				return;
			_loading = read_locater();
		}

		void pure.ticker.ITicker.Tick(double now)
		{
			// While the prefab load is pending the whole tick is skipped. No aiming or commit
			// happens until the indicator is ready or the load ends without a prefab.
			if (_loading != null && !_loading.MoveNext())
				_loading = null;
			if (_loading != null)
				return;
			set_vo(_entity.attackCollection.GetLocationInfo());
			try_locate();
			try_end();
		}

		private void try_end()
		{
			if (!_vo || _entity.time.frame - _frame == 0L)
				return;
			OperationVO info;
			if (!_entity.operation.TryGet(OperationCode.LocateEnd, out info) || !releasable(info))
				return;
			var wld = _entity.position;
			var diff = info.world - wld;
			wld += Vector3.ClampMagnitude(diff, _vo.range.y);
			// Commits with the flag true; aiming in try_locate passes false.
			_entity.attackCollection.SetLocationInfo(_vo, wld, true);
		}

		public void Abort()
		{
			if (!_vo)
				return;
			_vo.Clear();
			_entity.attackCollection.Abort();
		}

		private bool releasable(OperationVO info)
		{
			return info.slot == _vo.slot;
		}

		private void try_locate()
		{
			if (_vo)
			{
				var max = _vo.range.y;
				OperationVO op;
				var exist = _entity.operation.TryGet(OperationCode.Locate, out op);
				var origin = _entity.position;
				// Without a new Locate input the previous offset is kept, so the aim stays where
				// it was relative to the entity. For example, with range.y 5, a diff of (6, 0, 8)
				// clamps to (3, 0, 4).
				if (exist)
				{
					var diff = op.world - origin;
					_offset = Vector3.ClampMagnitude(diff, max);
				}

				var wld = origin + _offset;
				_entity.attackCollection.SetLocationInfo(_vo, wld, false);
				if (_locater != null)
					_locater.SetPosition(origin, wld, _entity.attackCollection.aborting);
			}
		}

		private IEnumerator read_locater()
		{
			var loader = new PrefabLoader();
			var iter = loader.Read(_vo.prefab, AssetLife.SceneLife);
			while (iter.MoveNext())
				yield return null;
			var prefab = loader.prefab;
			if (!prefab)
			{
				GlobalLogger.Error($"skill {_vo.skillId} locate prefab fial {_vo.prefab} lost");
				yield break;
			}

			var go = GameObjectPool.Get(prefab, LifeMode.SceneLife);
			GameObjectUtils.SetActive(go, true);
			var fx = go.GetComponent<FxBulletPrefab_Dll>();
			if (fx)
				fx.Play();
			_locater = go.GetComponent<ISkillLocateIndicator>();
			if (_locater == null)
				_locater = go.AddComponent<InternalSkillLocalte>();
			_locater.Reset();
		}
	}
}
