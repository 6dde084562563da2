/*
 * Wraps one list cell. It holds the cell's data, its row, column and index, and its position, and
 * it builds a pooled UI instance from the prefab only when the cell is added to a parent. Per-cell
 * behaviour goes to an IItemAction. The action is called on render init and clear, draw, click,
 * selection change, drag, drop and size checks. Click, drag and drop sources are found by child
 * name and rebound through setters that detach the old source before attaching the new one.
 * ClearRenderer returns the instance to the pool and unbinds everything. Dispose also removes
 * event listeners and disposes the action.
 */
namespace game.ui {
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using pure.lang;
  using pure.ui;
  using pure.utils.debug;
  using pure.utils.memory;
  using pure.utils.mathTools;
  using Object = UnityEngine.Object;
  using RectTransform = UnityEngine.RectTransform;
  using Vector2 = UnityEngine.Vector2;
  using Transform = UnityEngine.Transform;
  using Time = UnityEngine.Time;
  using GameObject = UnityEngine.GameObject;
  using UIBehaviour = UnityEngine.EventSystems.UIBehaviour;
  using AudioSource = UnityEngine.AudioSource;
  using CanvasGroup = UnityEngine.CanvasGroup;
  using XLua;
  using pure.utils.events;
  using pure.utils.tween;
  using pure.utils.tween.extension;

  [LuaCallCSharp]
  public abstract class SelectableItemBase : UIRendererBase, ISelectableItem {
    /// <summary>
    /// Counter shared by every instance. Each constructor copies the current value into _uuid and
    /// then increments it, so cells get 0, 1, 2 and so on in creation order. The id is used only by
    /// ToString.
    /// </summary>
    private static int globalIndex;
    private readonly int _uuid;

    //List value
    public int row { get; set; }
    public int column { get; set; }
    public int index { get; set; }
    /// <summary>
    /// Target anchored position. It is kept even while no renderer exists and is applied when one
    /// is created or moved.
    /// </summary>
    [NonSerialized] private Vector2 _position;
    public Vector2 position { get => _position; }
    private object _data;
    private IItemAction _action;
    private bool _selected;
    protected GameObject focus;
    protected AudioSource sound;
    private CanvasGroup _canvasGroup;
    private string _pname;
    private float _depth;
    private bool _isDirty;
    private TweenLite<Vector2> _tween;
    private LayerPolicy _layerPolicy;
    private IUIClickable _clicker;
    private ClosureClick _closureClick;
    private ClosureClickType<string> _stringClosure;
    private IUIDragable _dragger;
    private IUIDropable _dropper;

    protected SelectableItemBase() {
      this._uuid = globalIndex++;
    }

    protected override Transform renderRoot {
      get { return this.renderer; }
    }

    protected RectTransform renderer { get; set; }

    /// <summary>
    /// True while a renderer exists. This uses Unity's object-to-bool conversion, so a destroyed
    /// renderer also reads as false.
    /// </summary>
    public bool rendering {
      get { return this.renderer; }
    }

    SimpleEvent<ListEvent> ISelectableItem.eventHandler => _eventListener;

    public object data {
      // A ReferenceNull stored by a fade-out reads as null here, while referenceObject still
      // returns the raw stored object.
      get => _data is ReferenceNull ? null : _data;
      set => this._data = value;
    }

    object ISelectableItem.referenceObject => _data;

    public virtual IItemAction itemAction {
      get => _action;
      set => _action = value;
    }

    [BlackList]
    public bool isDirty {
      get => _isDirty;
      protected set => _isDirty = value;
    }

    [BlackList]
    public void MarkDirty() {
      this.isDirty = true;
    }

    [BlackList]
    public float alpha {
      get => _alpha;
      set {
        // Changes smaller than 0.0001 are ignored. The value is kept even without a CanvasGroup
        // and is pushed to the group when a renderer is created.
        if ( Math.Abs(this._alpha - value) < 0.0001f ) return;
        _alpha = value;
        if ( _canvasGroup ) _canvasGroup.alpha = _alpha;
      }
    }

    [BlackList]
    public float depth {
      get => _depth;
      set => _depth = value;
    }

    [BlackList]
    public void SetScale(float sx, float sy) {
      // The scale is applied only if a renderer exists at the time of the call.
      _scale.Set(sx, sy);
      if ( this.renderer ) this.renderer.localScale = _scale;
    }

    [BlackList]
    public void SetDepth(int val) {
      // Reorders the renderer among its siblings. It does not read or write the depth field.
      if ( this.renderer ) this.renderer.SetSiblingIndex(val);
    }

    bool ISelectableItem.selectable { get; set; }

    public virtual bool selected {
      get => this._selected;
      set {
        // OnSelectedChanged runs only on a real change, so assigning the same value costs nothing.
        if ( this._selected != value ) {
          this._selected = value;
          this.OnSelectedChanged();
        }
      }
    }

    protected GameObject prefab { get; private set; }

    LayerPolicy ISelectableItem.layerPolicy {
      get => _layerPolicy;
      set => _layerPolicy = value;
    }

    public bool useTween { get; set; }

    public EaseType easeType { get; set; }

    public float tweenDuration { get; set; }

    [BlackList]
    public virtual void AddToParent(RectTransform parent) {
      //Skip the same recterTransform to avoid flash draw
      if ( this.renderer == null || this.renderer.parent != parent ) {
        if ( !this.renderer ) CreateRenderer(this.prefab, parent);

        //internal move
        InternalMove(_firstInit);
        this._firstInit = false;
      }
    }

    private Vector2 _scale = UnityEngine.Vector2.one;
    private SimpleEvent<ListEvent> _eventListener = new SimpleEvent<ListEvent>();
    private float _alpha = 1;
    protected Vector2 preferSize = Vector2.zero;
    [BlackList]
    public virtual void RemoveFromParent(bool autoDispose) {
      ClearRenderer();
      if ( autoDispose ) this.Dispose();
    }

    [BlackList]
    public void DrawNow() {
      // The finally block leaves the dirty flag false whether or not DrawData throws.
      try {
        DrawData();
      } finally {
        isDirty = false;
      }
    }

    private bool _firstInit = true;
    private bool _sizeDirty = true;

    /// <summary>
    /// Listener attached to the current clicker. The order is: play the sound, run HandleClick (the
    /// action's OnClick), then raise a Click ListEvent carrying this cell's coordinates and raw
    /// data.
    /// </summary>
    private void on_item_click(string n) {
      if ( sound ) sound.Play();
      HandleClick();
      _eventListener.Invoke(new ListEvent {
        action = ListEventType.Click,
        column = this.column,
        row = this.row,
        index = this.index,
        item = this,
        data = this._data,
      });
    }

    /**
     * create renderer object, invoke by add to other container
     * @param template to copy
     * @param p is parent container
     */
    protected virtual void CreateRenderer(GameObject template, RectTransform p) {
      // Without a template, a bare RectTransform object is made outside the pool and left
      // unparented, and an error is logged. OnRenderInit is not called in this case.
      if ( !template ) {
        GameObject o = new GameObject("demo", typeof(RectTransform));
        this.renderer = o.GetComponent<RectTransform>();
        GlobalLogger.Error($"{this} not found prefab");
        return;
      }
      // If the current renderer already comes from the same prefab, it is kept as it is.
      if ( renderer && GameObjectPool.isUsingPrefab(renderer.gameObject, template) )
        return;

      // Returns any previous instance to the pool and unbinds its triggers and closures before a
      // new instance is taken.
      this.ClearRenderer();
      this.renderer = GameObjectPool.Get(template).GetComponent<RectTransform>();
      if ( renderer ) {
        _pname = renderer.name;
        RectTransform focusRect = renderer.Find("focus") as RectTransform;
        // The check covers both Unity's destroyed-object null and a plain C# null.
        focus = focusRect && focusRect != null ? focusRect.gameObject : null;
        update_focus();
        sound = renderer.Find("sound") is RectTransform rect
          && rect && rect != null
          ? rect.GetComponent<AudioSource>()
          : null;

        // Applies the stored alpha, so an alpha set before the renderer existed still takes
        // effect.
        _canvasGroup = renderer.GetComponentInChildren<CanvasGroup>();
        if ( _canvasGroup ) _canvasGroup.alpha = _alpha;

        //bind lua context
        XLang.RestoreUI(renderer);

        // Passing false keeps the prefab's local layout values instead of preserving its world
        // position.
        renderer.SetParent(p, false);
        // With the Buttom policy the cell becomes the first sibling, so it draws beneath the other
        // children of the parent.
        if ( this._layerPolicy == LayerPolicy.Buttom ) renderer.SetAsFirstSibling();
        GameObjectUtils.SetActive(renderer.gameObject, true);

        // Places the new instance at the stored position, so a tween started by a later
        // InternalMove begins there and not at the prefab's default spot.
        if ( useTween )
          renderer.anchoredPosition = _position;

        this.OnRenderInit();
      }
    }

    private void update_focus() {
      if ( !focus ) return;
      // If the focus child has IFocusEffect components, each one is told the selection state.
      // Otherwise the focus object is simply shown or hidden. The list is held only for the length
      // of the using block.
      using (RecycleListVO<IFocusEffect> it = new RecycleListVO<IFocusEffect>()) {
        List<IFocusEffect> list = it.list;
        focus.GetComponentsInChildren(list);
        if ( list.Count > 0 ) {
          foreach ( IFocusEffect effect in list )
            effect.OnSelect(this.selected);
        } else
          GameObjectUtils.SetActive(focus, selected);
      }
    }

    protected virtual void OnRenderInit() {
      if ( this._action != null ) this._action.OnInit(this, this.data);
    }

    protected virtual void OnRenderClear() {
      if ( this._action != null ) this._action.OnRemove(this, this.data);
    }

    protected virtual void DrawData() {
      if ( this._action != null ) this._action.Draw(this, this.data);
    }

    [BlackList]
    public IEnumerator Fade(float delay, CellFade_Dll.CellInOut inout) {
      if ( this._action == null || !this.renderer )
        yield break;

      string ctrl = this._action.GetFadeControl(this, this.data, inout);
      // No control name from the action means there is nothing to fade.
      if ( string.IsNullOrEmpty(ctrl) ) yield break;
      Transform trans = FindChild(ctrl);
      if ( !trans ) yield break;

      CellFade_Dll anim = trans.GetComponent<CellFade_Dll>();
      if ( anim ) {
        float time = Time.unscaledTime;
        while ( Time.unscaledTime - time < delay )
          yield return null;

        anim.Play();
        while ( !anim.done ) {
          yield return null;
        }
        if ( inout == CellFade_Dll.CellInOut.Out ) {
          data = new ReferenceNull();
          DrawNow();
        }
      }
    }

    /// <summary>
    /// Stores the new target, then moves to it, tweened if useTween is set.
    /// </summary>
    void ISelectableItem.MoveTo(Vector2 val) {
      _position = val;
      InternalMove(false);
    }

    void ISelectableItem.MoveTo(float x, float y) {
      _position.x = x;
      _position.y = y;
      InternalMove(false);
    }

    /// <summary>
    /// Without a renderer only _position changes. It is applied later when a renderer is created.
    /// </summary>
    protected virtual void InternalMove(bool onInital) {
      if ( !this.renderer ) return;
      if ( useTween && onInital == false ) {
        // Releases any running tween first, so two tweens never drive the same transform.
        if ( _tween != null ) _tween.Release();
        _tween = renderer.TweenMoveTo(this._position)
              .SetEaseType(easeType)
              .SetDuration(tweenDuration)
              .OnComplete(on_tween_complete);
        _tween.Play();
      } else {
        //all uses UI system
        this.renderer.anchoredPosition = this._position;
      }
    }

    /// <summary>
    /// Clears the field only if the finished tween is the current one. A callback from a replaced
    /// tween leaves the newer one in place.
    /// </summary>
    private void on_tween_complete(TweenCore a) {
      if ( a == this._tween )
        _tween = null;
    }

    void ISelectableItem.SetPrefab(GameObject obj) {
      this.prefab = obj;
    }

    Vector2 ISelectableItem.GetPreferSize() {
      // Size is recomputed when the action reports it dirty or the flag is already set. The flag
      // is cleared even if CalcPreferSize throws; the error is logged and the previous preferSize
      // is returned.
      if ( this._action.IsSizeDirty(this, _data) ) this._sizeDirty = true;
      if ( _sizeDirty ) try {
          this.CalcPreferSize();
        } catch (Exception e) {
          GlobalLogger.Error(e);
        } finally {
          this._sizeDirty = false;
        }
      return this.preferSize;
    }

    /**return the mainly interacitve logic object, null if not found*/
    UIBehaviour ISelectableItem.GetInteractiveObject() {
      // Prefers the bound click source. Otherwise it falls back to the first IUIPressable found
      // under the renderer.
      if ( _clicker != null ) return _clicker as UIBehaviour;
      if ( renderer ) {
        IUIPressable comp = renderer.GetComponentInChildren<IUIPressable>();
        if ( comp != null ) return comp as UIBehaviour;
      }
      return null;
    }

    public T GetComponentInChildren<T>() {
      if ( !renderer ) return default;
      return renderer.GetComponentInChildren<T>();
    }

    protected virtual void CalcPreferSize() { }

    protected virtual void OnSelectedChanged() {
      // An action that returns true from OnSelectChanged has handled the visuals itself. Otherwise
      // the default focus update runs.
      if ( _action == null || !_action.OnSelectChanged(this, data) )
        update_focus();
    }

    private IUIClickable clicker {
      set {
        // Acts only on a change. The listener is removed from the old source before it is added to
        // the new one, so on_item_click is never subscribed twice.
        if ( this._clicker != value ) {
          if ( this._clicker != null ) this._clicker.RemoveListener(this.on_item_click);
          this._clicker = value;
          if ( this._clicker != null ) this._clicker.AddListener(this.on_item_click);
        }
      }
    }

    protected virtual void HandleClick() {
      if ( this._action != null )
        this._action.OnClick(this, this.data);
    }

    public void SetClickTrigger(string o) {
      if ( string.IsNullOrEmpty(o) ) {
        this.clicker = null;
        return;
      }
      // The word "self" becomes an empty name before the child lookup.
      if ( o == "self" ) o = string.Empty;
      var trigger = FindChild(o);
      IUIClickable item = trigger ? trigger.GetComponent<IUIClickable>() : null;
      this.clicker = item;
    }

    public void AddClosureClick(string name, object arg) {
      // Closures are created on first use and disposed in ClearRenderer.
      if ( _closureClick == null ) _closureClick = new ClosureClick(this);
      _closureClick.Set(name, arg);
    }

    public void AddStringClosure(string name, object arg) {
      if ( _stringClosure == null ) _stringClosure = new ClosureClickType<string>(this);
      _stringClosure.Set(name, arg);
    }

    protected virtual void OnDrag(string n, DragData dropper) {
      // On Start, the drag data gets this cell and its data, the action is notified, and the
      // status moves to Dragging. Dragging updates are then ignored. Every other status is
      // forwarded to the action.
      switch ( dropper.status ) {
        case DragStatus.Start:
          dropper.data = data;
          dropper.item = this;
          if ( _action != null )
            _action.OnDrag(this, n, dropper);
          dropper.status = DragStatus.Dragging;
          break;
        case DragStatus.Dragging:
          break;
        default:
          if ( _action != null )
            _action.OnDrag(this, n, dropper);
          break;
      }
    }

    protected virtual void OnDrop(string n, DragData dropper, DropStatus st) {
      if ( _action != null )
        _action.OnDrop(this, n, dropper, st);
    }

    private IUIDragable dragger {
      set {
        if ( _dragger != value ) {
          // Switching sources stops any drag on the old one, so no drag keeps running unattached.
          if ( _dragger != null ) {
            _dragger.RemoveListener(OnDrag);
            _dragger.StopDrag();
          }
          _dragger = value;
          if ( _dragger != null ) {
            _dragger.AddListener(OnDrag);
          }
        }
      }
    }

    public void SetDragTrigger(string o) {
      if ( string.IsNullOrEmpty(o) ) {
        this.dragger = null;
        return;
      }
      RectTransform trigger = FindChild(o);
      IUIDragable item = trigger ? trigger.GetComponent<IUIDragable>() : null;
      this.dragger = item;
    }

    protected virtual bool IsDropAcceptable(DragData d) {
      // Without an action, no drop is accepted.
      return _action != null && _action.IsDropAcceptable(this, d);
    }

    private IUIDropable dropper {
      set {
        if ( _dropper != value ) {
          if ( _dropper != null ) {
            _dropper.RemoveListener(OnDrop);
            // The old source loses its worker and acceptance check. The new one gets the shared
            // drag system and IsDropAcceptable.
            _dropper.SetWorker(null, null);
          }

          _dropper = value;
          if ( _dropper != null ) {
            _dropper.AddListener(OnDrop);
            _dropper.SetWorker(DragSystem_Dll.instacne, IsDropAcceptable);
          }
        }
      }
    }

    public void SetDropTrigger(string o) {
      if ( string.IsNullOrEmpty(o) ) {
        this.dropper = null;
        return;
      }

      RectTransform trigger = FindChild(o);
      IUIDropable item = trigger ? trigger.GetComponent<IUIDropable>() : null;
      this.dropper = item;
    }

    protected virtual void ClearRenderer() {
      // Order matters. The tween is released, then OnRenderClear runs while the renderer still
      // exists, then triggers are unbound before the object goes back to the pool. Closures are
      // disposed even when there is no renderer.
      if ( renderer ) {
        if ( _tween != null ) _tween.Release();
        _tween = null;

        OnRenderClear();

        clicker = null;
        dragger = null;
        dropper = null;

        GameObjectPool.Back(renderer.gameObject);
        this.renderer = null;
      }

      if ( _closureClick != null ) {
        _closureClick.Dispose();
        _closureClick = null;
      }
      if ( _stringClosure != null ) {
        _stringClosure.Dispose();
        _stringClosure = null;
      }
    }

    [BlackList]
    public virtual void Dispose() {
      // Listeners are removed first. ClearRenderer runs before _action is nulled, so OnRenderClear
      // still reaches the action before it is disposed.
      if ( this._eventListener != null ) this._eventListener.RemoveAllListeners();

      ClearRenderer();
      if ( _action != null ) {
        _action.Dispose();
        _action = null;
      }
    }

    public override string ToString() {
      // Without a renderer, the last instance name recorded in _pname is shown instead.
      if ( renderer ) return "Cell:[" + renderer.name + "]" + _uuid;
      return $"Cell[Null:{_pname}] :{_uuid}";
    }
  }
}
