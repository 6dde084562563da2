namespace game.mediator
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using pure.assetdb;
	using game.mediator.child;
	using game.mediator.comp;
	using game.mediator.enums;
	using game.mediator.interfaces;
	using game.mediator.setting;
	using pure.ui;
	using pure.utils.debug;
	using pure.utils.memory;
	using pure.utils.task;
	using pure.database.tree;
	using pure.lua;
	using UnityEngine;
	using game.ui;
	using pure.lang;
	using XLua;
	using System.Diagnostics.CodeAnalysis;
	using JetBrains.Annotations;

	/*
	 * UI - the base of the everything
	 * Try to manager all the UI , dynamically
	 */
	[LuaCallCSharp]
	public abstract class MediatorCore : UIRendererBase
	{
		//
		/// <summary>
		/// The reference to the viewlayer
		/// not the name layerName
		/// </summary>
		private RectTransform _viewlayer;

		/// <summary>
		/// Main main control
		/// </summary>
		private PPanel_Dll _panel;

		/// <summary>
		/// The events would be invoked after some events
		/// </summary>
		MediatorEvent _events;

		/// <summary>
		/// some logic component in terms of  IMediatorComponent
		/// it is easy to handle every comp , while a logic mediator
		/// has so much logic component every mediator has .
		/// </summary>
		IMediatorComponent[] _components;


		/// <summary>
		/// The running transition between visible and unvisible
		/// (hide / pause / resume)
		/// </summary>
		/// 
		CoroutineTask _fading;


		/// <summary>
		/// To recognize mediator id 
		/// </summary>
		public string id => name;


		/// <summary>
		/// this Mediator is running ?
		/// </summary>
		public bool active => _status == MediatorStatus.Active || _status == MediatorStatus.Paused;

		/// <summary>
		/// weird name , to show the mediator
		/// </summary>
		CoroutineTask _enter;

		/// <summary>
		/// if the replaced transform is not null
		/// replace it !
		/// </summary>
		private RectTransform _transformToReplace;

		/// <summary>
		/// The actual intent of show/hide
		/// could be null 
		/// which means ,do not need it 
		/// </summary>
		private object _intent, _intentposition;


		/// <summary>
		/// should break the defualt show or hide action logic ?
		/// </summary>
		private bool _breakshowprocess;



		/// <summary>
		/// the components are all available
		/// </summary>
		private bool _visible = true;

		MediatorStatus _status = MediatorStatus.UnActive;

		/// <summary>
		/// the gameobject of the mediator
		/// </summary>
		/// 
		private Asset_Prefab _asset;

		/// <summary>
		/// all the mediator are instantiated , and some of them 
		/// are in the renderlist .
		/// it's a mistake ,while the mediator do not show and regist as a renderer
		/// </summary>
		/// 
		public bool available { get; private set; }

		/// <summary>
		/// Every mediator would find his parent or not ,current layer named layer
		/// a mediator could generate some child mediators called alter ego
		/// </summary>
		public MediatorCore parent { get; private set; }


		/// <summary>
		/// the animation player of the view
		/// </summary>
		UIAnimation_Dll _animation;

		public LuaTable controller => GetMediatorComponent<MediatorComp_Lua>()?.lua;


		/// <summary>
		/// The container of the mediator
		/// </summary>
		public GameObject view { get; private set; }


		/// <summary>
		/// the canvas attached
		/// </summary>
		Canvas _canvas;

		public Action hideCallback;


		/// <summary>
		/// name of the mediator
		/// </summary>
		public string name { get; private set; }



		/// <summary>
		/// the prefab file of the mediator is it is a prefab
		/// otherwise it is null
		/// </summary>
		public string file => setting.prefab;

		/// <summary>
		/// the depth away from the layer
		/// ah ... some UI would make trouble because of the deep not correct
		/// </summary>
		[BlackList]
		public int depth
		{
			// -1 when not running; otherwise the sibling index within the layer plus the layer's
			// base depth, e.g. index 2 on a layer with depth 100 gives 102.
			get
			{
				if (!active)
				{
					return -1;
				}
				return layer.GetChildIndex(this) + layer.depth;
			}
		}

		/// <summary>
		/// the mediator can be choosen by touch/select
		/// </summary>
		/// 
		[BlackList]
		public virtual bool checkable => false;


		/// <summary>
		/// the layer of the ui
		/// </summary>
		public Layer layer { get; private set; }

		/// <summary>
		/// root transform of the UI mediator
		/// </summary>
		public RectTransform transform { get; private set; }


		/// <summary>
		/// data before running
		/// </summary>
		public PanelSetting_Panel setting { get; private set; }


		/// <summary>
		/// the culled renderers when fading
		/// </summary>
		RecycleList<CanvasRenderer> _culls;



		/// <summary>
		/// fading or not
		/// </summary>
		public bool fading { get; private set; } = false;


		protected override Transform renderRoot => transform;

		[BlackList, PublicAPI]
		public ChildControl control { get; private set; }

		public bool error { get; private set; } = false;

		public bool visible
		{
			get => _visible;
			set
			{
				// Components and listeners are told only when the value really changes.
				if (_visible != value)
				{
					_visible = value;
					update_visibility();
					invoke_event(MediatorEventType.OnVisible);
				}
			}
		}

		/// <summary>
		/// Asks the first Lua component's script for an isRelatedToScene function; if none is
		/// found, the panel counts as related.
		/// </summary>
		bool lua_related_scene(int scenetype)
		{
			for (int i = 0; i < setting.numChildren; i++)
			{
				var child = setting.GetChildAt(i);
				if (child is PanelSetting_Lua lua)
				{
					// A missing Lua file leaves json unset, and the panel then counts as related.
					LuaManager.TryGet(lua.luaFile, out var json);
					if (json == null) break;
					json.TryGet("isRelatedToScene", out LuaFunction func);
					if (func != null)
					{
						return func.Func<LuaTable,int, bool>(json,scenetype);
					}
					break;
				}
			}
			return true;
		}

		public bool IsRelativeToScene(int sceneType)
		{
			// A panel must be set to open automatically and have a matching scene bit before its
			// Lua is asked.
			if ((setting.automatic & PanelAutomatic.Open) == 0)
				return false;
			if (((int)setting.sceneType & sceneType) == 0) return false;
			return lua_related_scene(sceneType);
		}


		/// <summary>
		/// visible the panel
		/// </summary>
		void update_visibility()
		{
			// With a Canvas, only the Canvas is turned off so the hierarchy keeps its state.
			// Without one, the whole view is turned off, and only while it is running.
			if (_canvas)
			{
				_canvas.enabled = _visible;
				UIRebuilder.ForceRebuild();
			}
			else
			{
				GameObjectUtils.SetActive(view, _visible && active);
			}
			comp_on_visible(_visible);
		}

		/// <summary>
		/// invisible -> hideRoot
		/// </summary>
		/// <returns></returns>
		Transform hideRoot()
		{
			return setting.lifeMode == AssetLife.SceneLife ?
					GameObjectUtils.sceneLifeObject.transform :
					GameObjectUtils.longLiveObject.transform;
		}

		/// <summary>
		/// cannot be null
		/// </summary>
		/// <param name="setting"></param>
		/// <returns></returns>
		private static Layer get_layer(PanelSetting_Panel setting)
		{
			// While a scene is being debugged, every panel goes to the debug layer instead of its
			// configured one.
			if (AssetUtils.isSceneDebuging) return CanvasManager.debugUILayer;
			return CanvasManager.uiGroup.GetLayerByName(setting.layer);
		}


		/// <summary>
		/// init with the data before activated
		/// </summary>
		/// <param name="data"></param>
		[BlackList]
		public void Initialize(PanelSetting_Panel data)
		{
			setting = data;
			name = setting.mediatorName;
			layer = get_layer(setting);
			_viewlayer = layer.transform as RectTransform;
		}

		/// <summary>
		/// the same method as child mediator
		/// </summary>
		/// <param name="data"></param>
		/// <param name="p"></param>
		[BlackList]
		internal void SetParent(PanelSetting_Panel data, MediatorCore p, ChildControl c)
		{
			setting = data;
			name = setting.mediatorName;
			layer = null;
			_viewlayer = p.transform;
			parent = p;
			control = c;
			// A child copies its parent's lifeMode so both load and park under the same lifetime.
			setting.lifeMode = p.setting.lifeMode;
			var existing_child = _viewlayer.Find(name) as RectTransform;
			// extraPrefab children load their own prefab and replace the placeholder. Others reuse
			// the node already under the parent and start hidden.
			if (setting.extraPrefab)
			{
				_transformToReplace = existing_child;
			}
			else if(existing_child &&  existing_child != null)
			{
				transform = existing_child;
				view = transform.gameObject;
				_panel = view.GetComponent<PPanel_Dll>();
				_animation = view.GetComponent<UIAnimation_Dll>();
				GameObjectUtils.SetActive(view, false);
			}
			else
            {
				GlobalLogger.Error($"{this} transform not found ");
            }
		}

		/// <summary>
		/// load the prefab
		/// </summary>
		/// <returns></returns>
		/// 
		IEnumerator load_process()
		{
			// Loading is set first so a Show() arriving while the prefab loads only records its
			// intent instead of starting a second load.
			_status = MediatorStatus.Loading;
			error = false;
			// Releases components, view and asset from any earlier run before loading again; does
			// nothing when the mediator is not available.
			Dispose();
			var l = new MediatorLoader(this, setting);
			// loadInstant reads the prefab directly; otherwise it goes through the regular
			// asynchronous load.
			IEnumerator e = setting.loadInstant ? l.Read() : l.Load();
			while (e.MoveNext()) yield return null;
			// A missing prefab sets error so show_process stops without creating components and
			// returns the status to UnActive.
			if (!l.view)
			{
				GlobalLogger.Error($"{setting.mediatorName} has no prefab {setting.prefab}");
				error = true;
				yield break;
			}
			view = l.view;
			_panel = view.GetComponent<PPanel_Dll>();
			transform = view.GetComponent<RectTransform>();
			transform.name = setting.mediatorName;
			_canvas = view.GetComponent<Canvas>();
			_animation = view.GetComponent<UIAnimation_Dll>();

			// Reapplies localized text to the freshly instantiated view before any component sees
			// it.
			XLang.RestoreUI(view.transform);

			if (setting.mediatorType == MediatorType.Child)
			{
				// With extraPrefab, the placeholder found in the parent is swapped out: the new
				// view takes its sibling index and transform values, then the placeholder is
				// destroyed.
				if (_transformToReplace)
				{
					transform.SetParent(parent.transform, false);
					var index = _transformToReplace.GetSiblingIndex();
					transform.SetSiblingIndex(index);
					UIUtiltiy.CopyTransfrom(_transformToReplace, transform);
					UnityEngine.Object.DestroyImmediate(_transformToReplace.gameObject);
				}
				else
				{
					// Without a placeholder, ChildControl supplies the sibling index reserved for
					// this child's name.
					int index = parent.get_mediatorcomponent<ChildControl>().GetTransformIndex(name);
					transform.SetParent(parent.transform, false);
					transform.SetSiblingIndex(index);
					transform.name = name;
				}
			}
		}

		/// <summary>
		/// generate all components
		/// </summary>
		void init_mediator()
		{
			// Only enabled PanelCompCore settings become components. The array is trimmed when
			// some are skipped, e.g. 5 settings with 1 disabled gives 4 components.
			var total = setting.numChildren;
			var cs = new IMediatorComponent[total];
			int com_index = 0;
			for (int i = 0; i < total; i++)
			{
				var tree = setting.GetChildAt(i);
				if (tree is not PanelCompCore setcom)
				{
					GlobalLogger.Error($"{setting.GetChildAt(i)} is not PanelCompCore");
					continue;
				}
				if (!setcom.enabled)
				{
					continue;
				}
				cs[com_index++] = setcom.Create(this);
			}

			if (total != com_index)
			{
				_components = new IMediatorComponent[com_index];
				Array.Copy(cs, _components, com_index);
			}
			else
			{
				_components = cs;
			}

			comp_on_init();
			// available is set only after every component's OnInit has run.
			available = true;
			invoke_event(MediatorEventType.OnInit);
		}


		/// <summary>
		/// show the ui
		/// </summary>
		/// <param name="obj"></param>
		public void Show(object obj = null, object position = null)
		{
			// Each Show clears the break flag, so a newer Show overrides an earlier Hide that is
			// still pending.
			_breakshowprocess = false;
			switch (_status)
			{
				// An Active mediator only refreshes its components with the new arguments; nothing
				// is loaded or animated.
				case MediatorStatus.Active:
					comp_on_show(obj, position, ShowHidePhase.BeforeFade);
					comp_on_show(obj, position, ShowHidePhase.AfterFade);
					break;
				// While loading, only the newest arguments are kept; the running show_process uses
				// them when it finishes.
				case MediatorStatus.Loading:
					_intent = obj;
					_intentposition = position;
					break;
				default:
					_intent = obj;
					_intentposition = position;
					clear_fading();
					clear_enter();
					// Any running hide or pause transition and any earlier show are cancelled
					// first, so only one transition drives the view at a time.
					_enter = CoroutineTask.StartCoroutine(show_process());
					break;
			}
		}

		/// <summary>
		/// Coroutine for show
		/// </summary>
		/// <returns></returns>
		IEnumerator show_process()
		{
			//load or not
			if (!view)
			{
				var e = load_process();
				while (e.MoveNext()) yield return null;
				//to reject the main bug
				if (error)
				{
					_status = MediatorStatus.UnActive;
					_enter = null;
					yield break;
				}
			}

			//load components
			if (!available)
			{
				init_mediator();
			}

			// A Hide() during loading sets _breakshowprocess; the show is dropped here after
			// loading, and a Temporary mediator returns its view at once.
			if (_breakshowprocess)
			{
				if (setting.mediatorType == MediatorType.Temporary)
				{
					Dispose();
				}   
				_enter = null;
				yield break;
			}

			// Status becomes Active before the components' BeforeFade call, so they already see
			// the mediator as running.
			_status = MediatorStatus.Active;
			stop_cull();
			addto_renderlist();
			comp_on_show(_intent, _intentposition, ShowHidePhase.BeforeFade);
			invoke_event(MediatorEventType.OnShow);
			// The show animation plays between the BeforeFade and AfterFade callbacks; fading is
			// true only while it runs.
			if (contains_fade(UIAnimation_Dll.Mode.Show))
			{
				fading = true;
				var e = _animation.Play(UIAnimation_Dll.Mode.Show);
				while (e.MoveNext()) yield return null;
				fading = false;
			}
			comp_on_show(_intent, _intentposition, ShowHidePhase.AfterFade);
			_enter = null;
		}

		public void Hide(object obj = null)
		{
			if (_status != MediatorStatus.UnActive)
			{
				// Status is set right away so the mediator counts as inactive during the fade, and
				// a show that is still loading sees the break flag.
				_status = MediatorStatus.UnActive;
				_breakshowprocess = true;
				// With no view yet there is nothing to fade; the break flag alone stops the
				// pending show.
				if (view)
				{
					clear_fading();
					clear_enter();
					_fading = start_coroutine(hide_process(obj));
				}
			}
		}

		bool can_fade_out()
		{
			if (!_panel) return false;
			if (parent != null)
			{
				//only main panel can fader
				//such parent prefabs and main prefab
				//would fade simutaneously
				if (parent._status != MediatorStatus.Active) return false;
			}
			return true;
		}

		IEnumerator hide_process(object obj)
		{
			do_hide_0(obj);
			if (can_fade_out() && contains_fade(UIAnimation_Dll.Mode.Hide))
			{
				fading = true;
				var e = _animation.Play(UIAnimation_Dll.Mode.Hide);
				while (e.MoveNext()) yield return null;
				fading = false;
			}
			// Renderers culled by a pause are restored before the view is parked or pooled.
			stop_cull();
			do_hide_1(obj);
			_fading = null;
		}

		void do_hide_0(object obj)
		{
			comp_on_hide(obj, ShowHidePhase.BeforeFade);
			_status = MediatorStatus.UnActive;
			invoke_event(MediatorEventType.OnHide);
		}

		void do_hide_1(object obj)
		{
			comp_on_hide(obj, ShowHidePhase.AfterFade);
			// If a Show made the mediator Active again during the fade, the callback, detaching
			// and disposal are skipped.
			if (_status != MediatorStatus.Active)
			{
				// The callback fires once and is then cleared, so later hides do not repeat it.
				hideCallback?.Invoke();
				hideCallback = null;
				if (_panel)
				{
					_panel.StopAllCoroutines();
				}
				removefrom_renderlist();
				// Temporary mediators give their view back to the pool on every hide and must load
				// again on the next show.
				if ((setting.mediatorType) == MediatorType.Temporary)
				{
					Dispose();
				}
			}
		}


		/// <summary>
		/// to pause (deep hide)
		/// </summary>
		protected internal virtual void Pause()
		{
			// Pausing needs a loaded and initialized mediator, and only an Active one is paused.
			if (view && available)
			{
				if (_status == MediatorStatus.Active)
				{
					clear_fading();
					_fading = start_coroutine(process_pause());
				}
			}
		}


		IEnumerator process_pause()
		{
			_status = MediatorStatus.Paused;
			comp_on_pause();
			if (contains_fade(UIAnimation_Dll.Mode.Pause))
			{
				fading = true;
				var e = _animation.Play(UIAnimation_Dll.Mode.Pause);
				while (e.MoveNext())
					yield return null;
				fading = false;
			}
			// Culling happens after the pause animation so the animation stays visible. It keeps
			// the hierarchy active but skips drawing.
			set_renderer_cull();
			_fading = null;
		}


		/// <summary>
		/// resume the mediator (shallow show)
		/// </summary>
		protected internal virtual void Resume()
		{
			if (_status == MediatorStatus.Paused)
			{
				clear_fading();
				_fading = start_coroutine(process_resume());
			}
		}

		IEnumerator process_resume()
		{
			_status = MediatorStatus.Active;
			comp_on_resume();

			// Culling is lifted before the resume animation so it can be seen.
			stop_cull();
			if (contains_fade(UIAnimation_Dll.Mode.Resume))
			{
				fading = true;
				var e = _animation.Play(UIAnimation_Dll.Mode.Resume);
				while (e.MoveNext()) yield return null;
				fading = false;
			}
			_fading = null;
		}

		public void PlayTween(UIAnimation_Dll.Mode mode)
		{
			if (_animation && _animation.Contains(mode))
				start_coroutine(_animation.Play(mode));
		}

		public void PlayTween(int mode)
		{
			PlayTween((UIAnimation_Dll.Mode)mode);
		}

		protected bool contains_fade(UIAnimation_Dll.Mode mode)
		{
			return available && _animation && _animation.Contains(mode);
		}

		/// <summary>
		/// Returns null when the panel component is gone; callers then store a null transition
		/// handle.
		/// </summary>
		CoroutineTask start_coroutine(IEnumerator e)
		{
			if (!_panel)
			{
				GlobalLogger.Error($"{this} . panel lost");
				return null;
			}
			return CoroutineTask.StartCoroutine(e);
		}


		void clear_fading()
		{
			_fading?.Cancel();
			_fading = null;
		}

		void clear_enter()
		{
			_enter?.Cancel();
			_enter = null;
		}


		/// <summary>
		/// set this mediator is showing
		/// and it would be in the rendering queue
		/// </summary>
		void addto_renderlist()
		{
			// A child stays under its parent's transform and is only switched on; layer
			// registration and reparenting apply to top-level mediators alone.
			if (setting.mediatorType == MediatorType.Child)
			{
				GameObjectUtils.SetActive(view, true);
				return;
			}
			if (checkable)
			{
				layer.AddMediator(this);
			}
			// worldPositionStays false keeps the RectTransform layout values when moving between
			// the layer and the hide root.
			transform.SetParent(_viewlayer, false);
			GameObjectUtils.SetActive(view, true);
			update_visibility();
		}


		/// <summary>
		/// set the mediator not showing
		/// and it would be culled from the queue
		/// it is a pretty hint act
		/// it must be invoked when the mediator hides
		/// </summary>
		void removefrom_renderlist()
		{
			if (setting.mediatorType == MediatorType.Child)
			{
				GameObjectUtils.SetActive(view, false);
				return;
			}
			if (checkable)
			{
				layer.RemoveMediator(this);
			}
			// A hidden top-level view is parked under a root whose lifetime follows lifeMode:
			// scene-life or long-lived.
			transform.SetParent(hideRoot(), false);
			GameObjectUtils.SetActive(view, false);
		}


		/// <summary>
		/// to stop all renderers' culling 
		/// </summary>
		void stop_cull()
		{
			if (_culls is not null)
			{
				var list = _culls;
				for (int i = 0; i < list.Count; i++)
				{
					list[i].cull = false;
				}
				_culls.Dispose();
			}
			_culls = null;
		}

		/// <summary>
		/// tempt to cull the renderers
		/// </summary>
		void set_renderer_cull()
		{
			// Restores any earlier cull first so a renderer is never tracked twice.
			stop_cull();
			_culls ??= new RecycleList<CanvasRenderer>();
			var list = _culls;
			// GetComponentsInChildren fills the existing list, so the recycled list is reused.
			transform.GetComponentsInChildren<CanvasRenderer>(list);
			for (int i = 0; i < list.Count; i++)
			{
				list[i].cull = true;
			}
		}


		/// <summary>
		/// find child mediator of the mediator
		/// </summary>
		/// <param name="childName"></param>
		/// <returns></returns>
		public MediatorCore GetChildByName(string childName)
		{
			var cp = get_mediatorcomponent<ChildControl>();
			return cp.GetChildByName(childName);
		}

		/// <summary>
		/// child mediator show
		/// </summary>
		/// <param name="index"></param>
		/// <param name="obj"></param>
		public void OpenChild(int index, object obj = null)
		{
			var cp = get_mediatorcomponent<ChildControl>();
			cp.OpenChild(index, obj);
		}

		/// <summary>
		/// child mediator show
		/// </summary>
		/// <param name="childName"></param>
		/// <param name="obj"></param>
		public void OpenChild(string childName, object obj = null)
		{
			var cp = get_mediatorcomponent<ChildControl>();
			cp.OpenChild(childName, obj);
		}

		[BlackList]
		public void Return()
		{
			var comp = get_mediatorcomponent<ChildControl>();
			if (comp == null || !comp.TryReturn())
			{
				Hide();
			}
		}


		public bool TryReturn()
		{
			var comp = get_mediatorcomponent<ChildControl>();
			return comp?.TryReturn() ?? false;
		}

		public bool TryReturnChild(string childName)
		{
			var child = GetChildByName(childName);
			return child?.TryReturn() ?? false;
		}

		/// <summary>
		/// theory is refine
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		T get_mediatorcomponent<T>()
		{
			// _components is null before init and after Dispose; the lookup then gives default.
			if (_components == null) return default(T);
			for (int i = 0; i < _components.Length; i++)
			{
				var c = _components[i];
				if (c is T comp)
				{
					return comp;
				}
			}
			return default(T);
		}


		/// <summary>
		/// find sibling mediator
		/// </summary>
		/// <param name="sibling"></param>
		/// <returns></returns>
		public MediatorCore GetSibling(string sibling)
		{
			if (parent != null)
			{
				return parent.GetChildByName(sibling);
			}
			GlobalLogger.Error($"{this} is not is child mediator");
			return null;
		}

		/// <summary>
		/// sibling mediator show
		/// </summary>
		/// <param name="sibling"></param>
		/// <param name="arg"></param>
		public void OpenSibling(string sibling, object arg = null)
		{
			if (parent != null)
			{
				parent.OpenChild(sibling, arg);
				return;
			}
			GlobalLogger.Error($"{this} is not is child mediator");
		}


		/// <summary>
		/// switch the screen tween on or off
		/// </summary>
		/// <param name="on"></param>
		public void Switch(bool on)
		{
			var c = get_mediatorcomponent<MediatorComp_TweenScreen>();
			if (c == null)
			{
				GlobalLogger.Error($"{this} has no MediatorComp_TweenScreen");
				return;
			}
			c.Set(on);
		}

		public MediatorCore SwitchChild(string childName, bool on)
		{
			var child = GetChildByName(childName);
			if (child == null) return child;
			child.Switch(on);
			return child;
		}

		public MediatorCore SwitchSibling(string siblingName, bool on)
		{
			var child = GetSibling(siblingName);
			if(child == null) return child;
			child.Switch(on);
			return child;
		}

		/// <summary>
		/// lua mediator only
		/// </summary>
		/// <param name="func"></param>
		public void AddListener(LuaFunction func)
		{
			AddListener(func.Cast<MediatorEvent>());
		}

		/// <summary>
		/// remove invoke
		/// </summary>
		/// <param name="func"></param>
		public void RemoveListener(LuaFunction func)
		{
			RemoveListener(func.Cast<MediatorEvent>());
		}

		/// <summary>
		///  add event  generally
		/// </summary>
		[BlackList]
		public void AddListener(MediatorEvent act)
		{
			// Removing first keeps one subscription when the same delegate is added twice.
			_events -= act;
			_events += act;
		}


		[BlackList]
		public void RemoveListener(MediatorEvent act)
		{
			_events -= act;
		}


		/// <summary>
		/// Be merciless to inform every listener
		/// </summary>
		/// <param name="t"></param>
		void invoke_event(MediatorEventType t)
		{
			_events?.Invoke((int)t, this);
		}


		/// <summary>
		/// find component by T
		/// </summary>
		public T GetMediatorComponent<T>() where T : class, IMediatorComponent
		{
			if (_components == null) return null;
			for (int i = 0; i < _components.Length; i++)
			{
				var val = _components[i] as T;
				if (val != null)
				{
					return val;
				}
			}
			return default;
		}

		internal void InvokeVisibleChange(bool val)
		{
			comp_on_visible(val);
		}

		void comp_on_visible(bool val)
		{
			if (_components != null)
			{
				for (int i = 0; i < _components.Length; i++)
				{
					_components[i].OnVisibleChange(val);
				}
			}
		}



		void comp_on_show(object obj, object position, ShowHidePhase phase)
		{
			if (_components != null)
			{
				for (int i = 0; i < _components.Length; i++)
				{
					_components[i].OnShow(obj, position, phase);
				}
			}
		}

		void comp_on_hide(object obj, ShowHidePhase phase)
		{
			if (_components != null)
			{
				for (int i = 0; i < _components.Length; i++)
				{
					_components[i].OnHide(obj, phase);
				}
			}
		}



		void comp_on_init()
		{
			if (_components != null)
			{
				for (int i = 0; i < _components.Length; i++)
				{
					_components[i].OnInit();
				}
			}
		}

		void comp_on_pause()
		{
			if (_components != null)
			{
				for (int i = 0; i < _components.Length; i++)
				{
					_components[i].OnPause();
				}
			}
		}

		void comp_on_resume()
		{
			if (_components != null)
			{
				for (int i = 0; i < _components.Length; i++)
				{
					_components[i].OnResume();
				}
			}
		}

		void comp_on_destroy()
		{
			if (_components != null)
			{
				for (int i = 0; i < _components.Length; i++)
				{
					_components[i].OnDestroy();
				}
			}
		}

		/// <summary>
		/// clear all prefabs and the mediatorComponent
		/// </summary>
		public void Dispose()
		{
			// Nothing happens unless components were created; a view without them stays in place.
			if (!available)
				return;
			// finally makes sure the view and asset are released even if a component's OnDestroy
			// throws.
			try
			{
				comp_on_destroy();
			}
			finally
			{
				_components = null;
				available = false;
				if (view)
				{
					// The view goes back to GameObjectPool whatever the mediator type. Fin
					// destroys it instead.
					GameObjectPool.Back(view);
					view = null;
				}
				if (_asset != null)
				{
					_asset.Release();
					_asset = null;
				}
			}
		}

		/// <summary>
		/// Final teardown: cancels transitions and destroys the view outright, even when components
		/// were never created.
		/// </summary>
		internal void Fin()
		{
			clear_fading();
			clear_enter();
			if (!view) return;
			try
			{
				comp_on_destroy();
			}
			finally
			{
				_components = null;
				available = false;
				UnityEngine.Object.DestroyImmediate(view);
				if (_asset != null)
				{
					_asset.Release();
					_asset = null;
				}
			}
		}

		public override string ToString()
		{
			// The name is cached on first use; a parent set later does not change it.
			if (string.IsNullOrEmpty(_me))
			{
				_me = parent != null ? $"{parent}.{name}" : name;
			}
			return _me;
		}

		[PublicAPI]
		protected class MediatorSource : MonoBehaviour, IPrefabSource
		{
			[PublicAPI]
			public GameObject prefab { get; internal set; }
		}


		/// <summary>
		/// some default variables
		/// </summary>
		private class MediatorLoader
		{
			/// <summary>
			/// loaded mediatorview
			/// </summary>
			public GameObject view { get; private set; }


			/// <summary>
			/// original data
			/// </summary>
			private PanelSetting_Panel _setting;

			/// <summary>
			/// the mediator instance
			/// </summary>
			private MediatorCore _mediator;

			/// <summary>
			/// result of the loaded prefab
			/// </summary>
			private GameObject _prefab;


			/// <summary>
			/// constructor
			/// </summary>
			/// <param name="med"></param>
			/// <param name="s"></param>
			public MediatorLoader(MediatorCore med, PanelSetting_Panel s)
			{
				_mediator = med;
				_setting = s;
				var asset = AssetDB.instance.SelectOne<Asset_Prefab>(AssetType.Prefab, _setting.prefab);
				if (asset != null)
				{
					_mediator._asset = asset;
					asset.Use();
				}
			}


			/// <summary>
			/// add source to the mediator
			/// </summary>
			private void create_view()
			{
				switch (_setting.mediatorType)
				{
					case MediatorType.Base:
					case MediatorType.Free:
					case MediatorType.Cover:
					case MediatorType.Customized:
						view = GameObjectUtils.Instantiate(_prefab);
						// Top-level views live beyond scene loads; their lifetime is governed by
						// lifeMode and the hide root.
						UnityEngine.Object.DontDestroyOnLoad(view);
						view.AddComponent<MediatorSource>().prefab = _prefab;
						break;
					case MediatorType.Child:
						view = GameObjectUtils.Instantiate(_prefab);
						// When the prefab is not the child itself, the node named after the
						// mediator is cut out and the rest of the instance is destroyed. If no
						// such node exists, the whole instance is used.
						if (_setting.prefabIsRoot == false)
						{
							var temp = view.transform.Find(_mediator.name);
							if (temp)
							{
								var oldFile = view;
								view = temp.gameObject;
								temp.transform.SetParent(null, false);
								GameObjectUtils.DestroyImmediate(oldFile);
							}
						}
						break;
					case MediatorType.Temporary:
						// Temporary views come from the pool that Dispose returns them to.
						view = GameObjectPool.Get(_prefab);
						break;
					default:
						// A MediatorType with no case here cannot be loaded.
						throw new ArgumentOutOfRangeException();
				}
			}

			/// <summary>
			/// wait for it loaded
			/// </summary>
			/// <returns></returns>
			IEnumerator load_process()
			{
				var address = _setting.prefab;
				if (!AssetUtils.Contains<GameObject>(_setting.prefab))
				{
					GlobalLogger.Error($"Meditor{_mediator.name}.prefab [{address}] is missing");
					yield break;
				}
				var loader = AssetUtils.Load<GameObject>(address, _setting.lifeMode);
				while (!loader.isDone) yield return null;
				var p = loader.asset;
				if (!p)
				{
					GlobalLogger.Error($"Meditor{_mediator.name}.prefab [{address}] is missing");
					yield break;
				}
				_prefab = p;
				create_view();
			}

			/// <summary>
			/// load the prefab
			/// </summary>
			/// <returns></returns>
			internal IEnumerator Load()
			{
				var e = load_process();
				while (e.MoveNext())
				{
					yield return null;
				}
			}

			IEnumerator read_process()
			{
				var address = _setting.prefab;
				if (!AssetUtils.Contains<GameObject>(_setting.prefab))
				{
					GlobalLogger.Error($"Meditor{_mediator.name}.prefab [{address}] is missing");
					yield break;
				}
				var loader = AssetUtils.Read<GameObject>(_setting.prefab, _setting.lifeMode);
				while (!loader.isDone) yield return null;
				var p = loader.asset;
				if (!p)
				{
					GlobalLogger.Error($"Meditor{_mediator.name}.prefab [{address}] is missing");
					yield break;
				}
				_prefab = p;
				create_view();
			}

			/// <summary>
			/// read the prefab directly,
			/// or load it in editor read mode
			/// </summary>
			/// <returns></returns>
			internal IEnumerator Read()
			{
				IEnumerator e;
				// In editor read mode the regular load path stands in for a direct read.
				if (AssetDB.readMode != AssetReadMode.Editor)
				{
					e = read_process();
				}
				else
				{
					e = load_process();
				}
				while (e.MoveNext())
				{
					yield return null;
				}
			}
		}

		/// <summary>
		/// cached string form of the mediator
		/// </summary>
		private string _me;
	}

	/// <summary>
	/// generate new mediator from factory
	/// </summary>
	public static class MediatorFactory
	{
		private static readonly Dictionary<MediatorType, Func<MediatorCore>> baseFactory = new(new MediatorTypeComparer());

		public static void Add<T>(MediatorType type) where T : MediatorCore, new()
		{
			// Dictionary.Add throws if a type is registered twice.
			baseFactory.Add(type, () => new T());
		}



		/// <summary>
		/// invoke the factory method
		/// </summary>
		/// <param name="setting"></param>
		/// <returns></returns>
		public static MediatorCore CreateInstance(PanelSetting_Panel setting)
		{
			return CreateMediator(setting.mediatorType);
		}


		/// <summary>
		/// invoke the factory method
		/// </summary>
		/// <param name="t"></param>
		/// <returns></returns>
		public static MediatorCore CreateMediator(MediatorType t)
		{
			if (!baseFactory.TryGetValue(t, out var m))
			{
				// An unregistered type gives null, not an exception.
				return null;
			}
			return m();
		}
	}

}
