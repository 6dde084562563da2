/*
 * Shows a pooled 3D prefab inside a UI canvas and keeps it placed and scaled to this graphic.
 * Changing icon or variant marks the mesh invalid. The next OnRender starts the load coroutine and
 * then advances it one step per call, returning early until it finishes. Once the object exists,
 * each OnRender reparents it under the canvas space if needed, then either sizes it to the rect
 * from the setting's bounds or applies a fixed scale. OnExit returns the object to the pool and
 * clears pending work.
 */
using System.Collections;
using game.mono.avatar;
using pure.assetdb;
using pure.refactor;
using pure.ui;
using pure.utils.debug;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine;

namespace game.ui
{
	public abstract class Icon3D_Dll : Graphic3D, IValueField<string>,IValueField<float>,IValueField<int>
	{
		public enum SizeMode
		{
			ByNature,

			///<summary>
			///匹配宽度
			/// </summary>
			ByBoundX,

			/// <summary>
			/// 匹配高度
			/// </summary>
			ByBoundY,
		}

		[SerializeField,Asset(typeof(GameObject),"")]
		string _iconId;
		public string icon
		{
			get { return _iconId; }
			set
			{
				// Setting the same id does nothing, so no reload happens.
				if (_iconId != value)
				{
					_iconId = value;
					_invalid.Add(InvalidateType.Mesh);
				}
			}
		}
		int _variant;
		public int variant
		{
			get { return _variant; }
			set
			{
				if (_variant != value)
				{
					_variant = value;
					_invalid.Add(InvalidateType.Mesh);
				}
			}
		}

		[SerializeField]
		public float scale = 1;
		[SerializeField]
		public SizeMode sizeMode;

		private InvalidateCache _invalid;

		private IEnumerator _process;
		private readonly SkinBoneEffect _bones = new SkinBoneEffect();


		[System.NonSerialized]
		private GameObject _go;

		public Icon3DSetting_Dll setting { get; private set; }

		public override GameObject renderTarget { get { return _go; } }

		protected override void OnEnter()
		{
            // Re-entering a canvas with an id set queues a fresh load, since OnExit returned the
            // previous object to the pool.
            if (canvas && !string.IsNullOrEmpty(_iconId))
				_invalid.Add(InvalidateType.Mesh);
		}

		private IEnumerator load()
		{
			// The old object goes back to the pool first, so a reload never leaves two instances.
			remove_target();
			if (string.IsNullOrEmpty(_iconId))
				yield break;

			var loader = new PrefabLoader();
			//防止加载不到资源
			var et = instantLoad ? loader.Read(_iconId) : loader.Load(_iconId);
            while (et.MoveNext())
                yield return null;
			// A missing prefab falls back to the "ICON3D_Null" prefab, so a placeholder is shown
			// instead.
			if ( loader.prefab == null)
			{
				GlobalLogger.Warn("load icon3d " + _iconId + " fail");
				et = loader.Load("ICON3D_Null");
				while (et.MoveNext())
					yield return null;
			}
			
			_go = GameObjectPool.Get(loader.prefab);

			setting = _go.GetComponent<Icon3DSetting_Dll>();
			Setlayer(_go);
			
			GameObjectUtils.SetActive(_go, true);
			_go.transform.SetParent(canvas.space);

			// Applies the variant to the instance and collects its bone effects into _bones. These
			// are played next and cleared in remove_target.
			new SkinVariantBuilder
			{
				obj = _go,
				variant = _variant,
				effects = _bones,
			}.Execute();

			_bones.Play();

			//相机少转了一部分
			if (setting && setting.axis )
				setting.axis.transform.localRotation = Quaternion.identity;
	        MarkRebuild();
		}

		private void remove_target()
		{
			if(_go)
				GameObjectPool.Back(_go);
			_go = null;
			setting = null;
            _bones.Clear();
		    MarkRebuild();
		}

		protected override void OnExit()
		{
			remove_target();
			_invalid.Clear();
		}

		#region transform

		private void calc_translate()
		{
			//位置
			var pos = Vector3.zero;
			if((policy & PositionPolicy.CalcPosition) != 0)
				pos = CalcWorldByAnchor(anchor);

			// The uniform scale is the canvas scale times this graphic's scale, so scale 2 on a
			// canvas scale of 0.5 gives 1. MarkRebuild is called only on an actual change.
			var scale_mtx = Vector3.one * (canvas.scale * scale);
			var trans = _go.transform;
			if (trans.localPosition != pos)
			{
				trans.localPosition = pos;
				MarkRebuild();
			}
			if (trans.localScale != scale_mtx)
			{
				trans.localScale = scale_mtx;
				MarkRebuild();
			}
		}

		private void calc_autosize()
		{
			//cpp 的角色有可能不在原点
			var trans = _go.transform;
			var pos = Vector3.zero;
			if ((policy & PositionPolicy.CalcPosition) != 0)
				pos = CalcWorldByAnchor(anchor);

			if (trans.localPosition != pos)
			{
				trans.localPosition = pos;
				MarkRebuild();
			}

			// Without a setting box there is nothing to measure, so it falls back to the fixed
			// scale.
			if (!setting || !setting.box)
			{
				var scale_mtx = Vector3.one * (canvas.scale * scale);
				if (scale_mtx != trans.localScale)
				{
					trans.localScale = scale_mtx;
					MarkRebuild();
				}

				return;
			}

			//世界包围盒进行屏幕匹配
			var wpos = trans.position;
			var bounds = setting.bounds;
			
			//根据尺寸计算 
			//min y是距底部距离，值越大越小
			//max y是距顶部距离,值越小越大
			var min = canvas.cam.WorldToScreenPoint(wpos + bounds.min);
			var max = canvas.cam.WorldToScreenPoint(wpos + bounds.max);
			//缩放系数
			float dist;
			if (sizeMode != SizeMode.ByBoundX)
			{
                //此时x无缩放，y范围将会恒定比例
				dist = rectTransform.rect.height / (max.y - min.y);
			}
			else
			{
                //此时y无缩放，x范围将会恒定比例
				dist = rectTransform.rect.width / (max.x - min.x);
			}

			var s = dist;
			var scale_dist = Vector3.one * s;
			if (trans.localScale != scale_dist)
			{
				trans.localScale = scale_dist;
				MarkRebuild();
			}
		}

		#endregion

		protected override void OnRender()
		{
            if (!canvas)
                return;

            //icon
            if(_invalid.Contains(InvalidateType.Mesh))
            {
                // All pending flags are cleared, and a new load replaces any load still running.
                _invalid.Clear();
                _process = load();
            }

			// While loading, nothing below runs.
			if (_process != null && _process.MoveNext())
				return;
			_process = null;

			if (_go )
			{
				//canvas变化时应重新设置space
				if (canvas.space && _go.transform.parent != canvas.space)
				{
					_go.transform.SetParent(canvas.space);
					MarkRebuild();
				}

				// Auto sizing handles position itself, so only one of the two runs.
				if (sizeMode == SizeMode.ByBoundX || sizeMode == SizeMode.ByBoundY)
					calc_autosize();
				else
					calc_translate();
			}
		}

		/// <summary>
		/// Keeps the 3D object on the render layer given by the UI order value.
		/// </summary>
		public override void OnOrderChange(int v)
		{
			if (_go)
				_go.transform.SetLayerRecusive(v);
		}

		void IValueField<string>.SetValue(string val)     { icon = val;     }
		void IValueField<int>.SetValue(int val)           { variant = val;  }
		int IValueField<int>.GetValue()                   { return _variant;}

		float IValueField<float>.GetValue() { return scale; }
		/// <summary>
		/// The new scale takes effect on the next OnRender, through calc_translate or the
		/// fixed-scale branch of calc_autosize. It does not trigger a reload.
		/// </summary>
		void IValueField<float>.SetValue(float val) { scale = val; }
		string IValueField<string>.GetValue() { return icon; }

	}
}
