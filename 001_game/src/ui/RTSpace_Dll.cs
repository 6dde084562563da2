/*
 * Renders a pooled 3D environment prefab into a RenderTexture sized to this UI rect and shows it
 * through a material on a UI Image. OnEnable takes or reactivates the environment, parks it under
 * a long-lived object, and then builds the texture. Size changes rebuild the texture only when the
 * size and HDR key differs or no texture exists. Preview calls go by index to the
 * CombineModelPreview_Dll entries of the environment's SpaceRoot_Dll, and a missing root or entry
 * is logged and ignored. OnDisable releases the texture and returns the environment to the pool.
 */
using System;
using game.ai.entity;
using pure.database;
using pure.ui;
using pure.utils.debug;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;

namespace game.ui {
	public abstract class RTSpace_Dll : UnityEngine.EventSystems.UIBehaviour, IUIElement {
		string IUIElement.name
		{
			get { return this.name; }
		}

		Transform IUIElement.transform
		{
			get { return base.transform; }
		}
		
		public UnityEngine.UI.Image image;
		public UnityEngine.Material material;
		/// <summary>
		/// Null when no space root exists; otherwise the transform of preview entry 0.
		/// </summary>
		public Transform modelRoot => ! this._spaceRoot ? null : get_previewat(0).transform;

		public UnityEngine.GameObject enviorment;
		public Vector2 center = new Vector2(0.5f, 0.5f);


		[SerializeField] private RectTransform _rectTransform;
		private Transform _space;
		private UnityEngine.Camera _camera;
		private RenderTexture _renderTexture;
		                                     
		/// <summary>
		/// Size and HDR key of the current texture, which build_texture compares against to decide
		/// whether to rebuild.
		/// </summary>
		private RTCache _rtex = new RTCache(64, 64, false);
		private SpaceRoot_Dll _spaceRoot;

		protected RTSpace_Dll() {
		}

		protected override void OnEnable() {
			base.OnEnable();
			if (!_rectTransform) {
				_rectTransform = GetComponent<RectTransform>();
			}
		   
			build_container();
			build_texture();
		}

		private game.mono.mono.CombineModelPreview_Dll get_previewat(int index) {
			if (!this._spaceRoot) {
				GlobalLogger.Error(this.name + " has no space root");
				return null;
			}

			// An out-of-range index yields null instead of throwing; index 2 with two entries logs
			// an error and returns null.
			var p = index >= 0 && index < this._spaceRoot.cbs.Length ? this._spaceRoot.cbs[index] : null;
			if (!p) {
				GlobalLogger.Error($"{this.name} has no CombineModelPreview at {index}");
				return null;
			}

			return p;
		}

		public void ChangeRendererAt(int index, RenderSlot[] slots) {
			var p = get_previewat(index);
			if (p) {
				p.ChangeRenderer(slots);
			}
		}

		public void ChangeRendererAt(int index, XLua.LuaTable tb) {
			// A null Lua table becomes an empty slot array, so the call goes through with no slots
			// rather than with null.
			this.ChangeRendererAt(index, tb != null ? tb.Cast<RenderSlot[]>() : ZeroBuffer<RenderSlot>.Buffer);
		}
		
		public void ChangeRenderer(RenderSlot[] slots)
		{
			var p = get_previewat(0);
			if (p) {
				p.ChangeRenderer(slots);
			}
		}

		public void ChangeRenderer(XLua.LuaTable tb) {
			this.ChangeRenderer(tb != null ? tb.Cast<RenderSlot[]>() : ZeroBuffer<RenderSlot>.Buffer);
		}
		
		public void PlaySkill(int skillIndex) {
			PlaySkillAt(0, skillIndex);
		}
		
		public void PlaySkillAt(int index, int skillIndex) {
			var p = get_previewat(index);
			if (p) {
				p.Play(skillIndex);
			}
		}
		
		public void SetFx(int fxIndex, string fx)
		{
			SetFxAt(0, fxIndex, fx);
		}

		public void SetFxAt(int index, int fxIndex, string fx) {
			var p = get_previewat(index);
			if (p) {
				p.SetFxAt(fxIndex, fx);
			}
		}

		public void SetSkillListenerAt(int index, ISpaceSkillListener listener) {
			var p = get_previewat(index);
			if (p) {
				p.skillListener = listener;
			}
		}

		public void SetEnableAt(int index) {
			var p = get_previewat(index);
			if (p) {
				GameObjectUtils.SetActive(p.gameObject, true);
			}
		}

		void build_container() {
			if (!enviorment) {
				// Throwing here stops OnEnable before build_texture runs.
				throw new Exception("No Prefab found");
			}

			// OnDisable nulls _space, so each enable takes an instance from the pool and reads the
			// camera and root from it again.
			if (!this._space) {
				var go = GameObjectPool.Get(enviorment, LifeMode.SceneLife);
				go.transform.SetParent(GameObjectUtils.longLiveObject.transform, false);
				go.name = "__RT_SPACE__" + enviorment.name;
				go.transform.position = Vector3.one * (-100f);
				    
				this._space = go.transform;
				this._camera = go.GetComponentInChildren<UnityEngine.Camera>();
				this._camera.depthTextureMode = DepthTextureMode.Depth | DepthTextureMode.DepthNormals;
				    
				this._spaceRoot = go.GetComponent<SpaceRoot_Dll>();
			}

			GameObjectUtils.SetActive(this._space.gameObject, true);
		}

		protected override void OnRectTransformDimensionsChange() {
			if (isActiveAndEnabled) {
				build_texture();
			}
		}

		void build_texture() {
			// Will be processed onRectTransformDimensionsChanged.
			if (!this._camera || !_rectTransform) {
				return;
			}

			var rect = _rectTransform.rect;
			var cache = new RTCache(rect.size, this._camera.allowHDR);
			// Rebuilds only when the size or HDR flag changed or the texture is gone; repeated
			// calls with the same rect keep the texture.
			if (cache != this._rtex || !this._renderTexture) {
				this._rtex = cache;
				release_texture();

				// Created with a 16-bit depth buffer at the cached width and height.
				this._renderTexture = new RenderTexture(cache.w, cache.h, 16,
					cache.hdr ? RenderTextureFormat.ARGB32 : RenderTextureFormat.ARGBHalf,
					RenderTextureReadWrite.Default) {
					hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild,
					name = "__RT_SPACE_RENDER_TEXTURE__"
				};

				this._camera.targetTexture = this._renderTexture;
				// The camera aspect is set after the texture is assigned, because update_project
				// reads its size.
				update_project();

				material.SetTexture("_MainTex", this._renderTexture);
				if (image) {
					image.material = material;
					image.SetMaterialDirty();
				}
			}
		}

		void release_texture() {
			if (this._renderTexture) {
				if (this._camera) {
					this._camera.targetTexture = null;
				}

				// The camera is unhooked before the texture is destroyed so it is never left
				// targeting a destroyed texture.
				DestroyImmediate(this._renderTexture);
				this._renderTexture = null;
			}
		}

		void update_project() {
			if (this._camera && this._renderTexture) {
				// Example: a 200x100 texture gives an aspect of 2.
				_camera.aspect = (float)_renderTexture.width / (float)_renderTexture.height;
				Perspective_LH.Offset(this._camera, center);
			}
		}

		protected override void OnDisable() {
			base.OnDisable();
			this.release_texture();
			// The cached key goes back to its 64x64 non-HDR default.
			this._rtex = new RTCache(64, 64, false);

			if (this._space) {
				// The environment goes back to the pool and the reference is cleared, so the next
				// enable takes a new one.
				GameObjectPool.Back(this._space.gameObject);
				this._space = null;
			}
		}
	}
}
