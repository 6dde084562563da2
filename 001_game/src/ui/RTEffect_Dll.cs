/*
 * Loads a prefab, named by an address string, into the 3D space of the serialized RTSpaceCore,
 * sets its Y rotation, and can let the user turn it by dragging sideways. Setting the prefab
 * directly, through IValueField, or on enable restarts a coroutine. The coroutine resolves the
 * address, waits for the load and for the space, swaps any earlier instance for a pooled one, and
 * starts its playback. PlayFx plays a child PortraitSkill_Dll and, when it completes, raises a
 * string event with this object's name to C# or Lua listeners. Disable and destroy stop the loader
 * and return the instance to the pool.
 */
using System;
using System.Collections;
using pure.assetdb;
using pure.refactor;
using pure.ui;
using pure.utils.debug;
using pure.utils.events;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.EventSystems;
using XLua;

namespace game.ui {
	public abstract class RTEffect_Dll : UnityEngine.EventSystems.UIBehaviour, IUIElement, IValueField<string>, IPointerDownHandler, IDragHandler, IUIComplete, IEventDispatcher<string>, IEventInvoker, ILuaEvent {
		string IUIElement.name
		{
			get { return this.name; }
		}

		Transform IUIElement.transform
		{
			get { return base.transform; }
		}
		
		[UnityEngine.SerializeField, Asset(typeof(UnityEngine.GameObject), "prefab")]
		private string _prefab;

		[UnityEngine.SerializeField]
		private RTSpaceCore _image;

		[PropertyDescriptor("自动播放技能")]
		public bool autoSkill;

		private UnityEngine.Coroutine _proc;
		private UnityEngine.GameObject _effect;
		private readonly SimpleEvent<string> _event = new SimpleEvent<string>();

		public string prefab {
			get { return _prefab; }
			// Only a changed value restarts loading; start_load does nothing while inactive, and
			// OnEnable loads the current value later.
			set {
				if (_prefab != value) {
					_prefab = value;
					start_load();
				}
			}
		}

		public float startOrient;

		// 支持拖动功能
		public bool draggable;
		public float dragSpeed;
		private UnityEngine.RectTransform _rectTransform;
		private Vector2 _pressPos;
		private Camera _canvasCamera;
		private float _orient;

		protected RTEffect_Dll() {
		}

		protected override void OnEnable() {
			base.OnEnable();
			if (!this._image) {
				this._image = GetComponent<RTSpaceCore>();
			}

			if (!_rectTransform) {
				_rectTransform = GetComponent<UnityEngine.RectTransform>();
			}
			
			_orient = startOrient;
			start_load();
		}

		/// <summary>
		/// Any running load is stopped first so two coroutines never both place an instance; an
		/// empty address just hides the image.
		/// </summary>
		void start_load() {
			if (isActiveAndEnabled) {
				remove_loader();
				if (!string.IsNullOrEmpty(this._prefab)) {
					this._proc = StartCoroutine(load_process());
				}
				else {
					this._image.enabled = false;
				}
			}
		}

		IEnumerator load_process() {
			// An address that cannot be resolved is logged and the image is hidden, with no
			// instance placed.
			if (!AssetUtils.AddressToPath<GameObject>(this._prefab, out var path)) {
				GlobalLogger.Error(GameObjectUtils.GetFullPath(this.transform) + " prefab image " + this._prefab + " is nil");
				this._image.enabled = false;
				yield break;
			}

			this._image.enabled = true;
			var loader = new PrefabLoader();
			var loading = loader.Load(path);
			while (loading.MoveNext()) {
				yield return null;
			}

			// Loading spans frames, so the prefab and this component's state are checked again
			// before anything is placed.
			if (loader.prefab && this.isActiveAndEnabled) {
				// Waits one frame at a time until the space transform exists.
				while (!this._image.space) {
					yield return null;
				}

				// Returns the previous instance to the pool before taking the new one.
				this.clear_renderer();

				var g = loader.prefab;
				this._effect = GameObjectPool.Get(g, LifeMode.SceneLife);
				this._effect.transform.SetParent(this._image.space, false);
				if (this.draggable)
				{
					// When draggable, the start angle comes from the prefab's own Y rotation and
					// overwrites startOrient, so a later OnEnable resets _orient to that angle.
					this._orient = this.startOrient = g.transform.rotation.eulerAngles.y;
					this._effect.transform.eulerAngles = new Vector3(0, this._orient , 0);
				}
				else
				{
					this._effect.transform.eulerAngles = new Vector3(0, this.startOrient, 0);
				}
				GameObjectUtils.SetActive(this._effect, true);
				
				var s = this._effect.GetComponent<pure.scene.asset.FxBulletPrefab_Dll>();
				if (s) {
					// 开启播放
					s.Play();
				}

				// Takes whatever PortraitSetting_Dll the instance carries, or null if it has none.
				this._image.cameraSetting = this._effect.GetComponent<PortraitSetting_Dll>();
				this._image.enabled = true;

				if (this.autoSkill) {
					this.PlayFx();
				}
			}
		}

		void remove_loader() {
			if (this._proc != null) {
				this.StopCoroutine(this._proc);
			}

			this._proc = null;
		}

		/// <summary>
		/// The field is cleared in every case, but the object goes back to the pool only while it
		/// is still parented under the space.
		/// </summary>
		void clear_renderer() {
			var fx = this._effect;
			this._effect = null;
			if (this._image && fx && fx.transform.parent == this._image.space) {
				GameObjectPool.Back(fx);
			}
		}

		/// <summary>
		/// The cached camera is dropped so the next press looks up the parent Canvas again.
		/// </summary>
		protected override void OnDisable() {
			this._canvasCamera = null;
			this.clear_renderer();
			this.remove_loader();
			base.OnDisable();
		}

		protected override void OnDestroy() {
			this.remove_loader();
			this.clear_renderer();
			this.RemoveAllListeners();
			base.OnDestroy();
		}

		void IValueField<string>.SetValue(string val) {
			this.prefab = val;
		}

		string IValueField<string>.GetValue() {
			return this._prefab;
		}

		public void PlayFx()
		{
			if (!_effect)
				return;
			var sk = this._effect.GetComponentInChildren<PortraitSkill_Dll>();
			if (sk)
			{
				// The listener removes every listener after it fires, so each play reports
				// completion once; StopFx removes them without firing.
				sk.onComplete.AddListener(() =>
				{
					this._event.Invoke(this.name);
					sk.onComplete.RemoveAllListeners();
				});
				sk.Play();
			}
		}

		public void StopFx()
		{
			if (this._effect)
			{
				var sk = this._effect.GetComponentInChildren<PortraitSkill_Dll>();
				if (sk)
				{
					sk.StopAction();
					sk.onComplete.RemoveAllListeners();
				}
			}
		}

		public void ClearFx()
		{
			if (this._effect)
			{
				var sk = this._effect.GetComponentInChildren<PortraitSkill_Dll>();
				if (sk)
				{
					sk.Dispose();
				}
			}
		}

		void ensure_camera()
		{
			if (!_canvasCamera)
			{
				// Cached until disable; OnDrag relies on the camera set by the preceding press.
				Canvas canvas = GetComponentInParent<UnityEngine.Canvas>();
				this._canvasCamera = canvas.worldCamera;
			}
		}
		
		void IPointerDownHandler.OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
		{
			if (this.draggable)
			{
				ensure_camera();
				// The press point is stored in the rect's local coordinates, and each drag
				// measures from it.
				RectTransformUtility.ScreenPointToLocalPointInRectangle(this._rectTransform, eventData.position, this._canvasCamera, out _pressPos);
			}
		}

		void IDragHandler.OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
		{
			if (this.draggable)
			{
				Vector2 localPosition;
				RectTransformUtility.ScreenPointToLocalPointInRectangle(this._rectTransform, eventData.position, this._canvasCamera, out localPosition);
				// Example: dragSpeed 0.5 and the pointer moving 40 units right give delta -40, so
				// _orient drops by 20 degrees; the new point becomes the next reference.
				var delta = this._pressPos.x - localPosition.x;
				this._orient += delta * this.dragSpeed ;
				this._pressPos = localPosition;
				if (_effect) {
					this._effect.transform.eulerAngles = new Vector3(0, this._orient, 0);
				}
			}
		}
		
		public void RemoveAllListeners() {
			this._event.RemoveAllListeners();
		}

		void ILuaEvent.AddListener(LuaFunction call) {
			// Lua callbacks are cast to Action<string> and share one event with the C# listeners.
			this._event.AddListener(call.Cast<Action<string>>());
		}
		
		void ILuaEvent.RemoveListener(LuaFunction call) {
			this._event.RemoveListener(call.Cast<Action<string>>());
		}
		
		public void AddListener(Action<string> action)
		{
			this._event.AddListener(action);
		}

		public void RemoveListener(Action<string> action)
		{
			this._event.RemoveListener(action);
		}

		IEnumerator delay_start_load() {
			yield return null;
			this.start_load();
		}
	}
}
