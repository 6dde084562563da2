/*
 * Skill button that forwards pointer input to one of two child triggers: the joystick in manual
 * locate mode and the presser in any other mode. Values pushed through IValueField set three
 * things: the slot and slot set (an int pair), the locate mode (an int) and availability (a bool).
 * Availability is also passed to the followed entity's operation. Each trigger gets a back
 * reference in Awake and reads slot and availability through it. reset_trigger keeps only the
 * chosen trigger active.
 */
namespace game.ui {
  using game.ai.entity;
  using game.ai.machine.vo;
  using game.manager;
  using pure.lang;
  using pure.lua;
  using pure.ui;
  using pure.utils.events;
  using pure.utils.memory;
  using UnityEngine;
  using UnityEngine.EventSystems;
  using XLua;

  public abstract class SkillControl_Dll :
    UIBehaviour, 
    IUIElement,
    IValueField<LuaStruct<int, int>>, 
    IValueField<bool>, 
    IValueField<int>, 
    IPointerDownHandler,IPointerUpHandler, IDragHandler, IPointerExitHandler,IUIPressable {
    string IUIElement.name => base.name;

    private SkillLocateMode _mode;
    public SkillTriggerJoystick_Dll joystick;
    public SkillTriggerNormal_Dll presser;
    private SkillTriggerBase _trigger;
    internal int slot { get; private set; }
    internal int slotSet { get; private set; }
    internal bool available { get; private set; }

    protected override void Awake() {
      // Gives each present trigger this control, so its slot, slotSet and available reads come
      // from here.
      if ( joystick ) joystick.set_control(this);
      if ( presser ) presser.set_control(this);
    }

    /// <summary>
    /// Both triggers are hidden and the current one cleared, so reset_trigger always re-activates
    /// the matching one, even when the mode changed while disabled.
    /// </summary>
    protected override void OnEnable() {
      set_active(joystick, false);
      set_active(presser, false);
      _trigger = null;
      reset_trigger();
    }

    private static void set_active(Component c, bool val) {
      if ( c ) GameObjectUtils.SetActive(c.gameObject, val);
    }

    private void reset_trigger() {
      // ManualLocate selects the joystick. Every other mode selects the presser.
      SkillTriggerBase trigger =
        _mode == SkillLocateMode.ManualLocate
          ? (SkillTriggerBase)joystick
          : presser;
      // Nothing toggles when the chosen trigger is unchanged, so repeated calls are harmless.
      if ( trigger != _trigger ) {
        if ( _trigger ) set_active(_trigger, false);

        _trigger = trigger;
        if ( _trigger ) set_active(_trigger, true);
      }
    }

    protected override void OnDisable() {
      // Only the reference is cleared here. OnEnable later hides both triggers before choosing
      // again.
      _trigger = null;
    }

    void IValueField<LuaStruct<int, int>>.SetValue(LuaStruct<int, int> val) {
      slot = val.value0;
      slotSet = val.value1;
    }

    LuaStruct<int, int> IValueField<LuaStruct<int, int>>.GetValue() {
      return default;
    }

    void IValueField<int>.SetValue(int val) {
      // Casts the int to the mode enum and swaps triggers only on change. Setting ManualLocate
      // while in another mode switches to the joystick.
      if ( (int)this._mode != val ) {
        this._mode = (SkillLocateMode)val;
        reset_trigger();
      }
    }
    
    int IValueField<int>.GetValue() {
      return (int)this._mode;
    }

    void IValueField<bool>.SetValue(bool val) {
      available = val;
      // With no followed model entity, only the local flag is updated.
      if ( SceneCenter.followTarget is IModelEntity model )
        model.operation.SetSlotActive(slot, val);
    }

    bool IValueField<bool>.GetValue() {
      return available;
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData) {
      // Pointer events go only to the current trigger. They are dropped while none is chosen.
      if ( _trigger ) _trigger.OnPointerDown(eventData);
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData) {
      if ( _trigger ) _trigger.OnPointerUp(eventData);
    }

    void IDragHandler.OnDrag(PointerEventData eventData) {
      if ( _trigger ) _trigger.OnDrag(eventData);
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData) {
      if ( _trigger ) _trigger.OnPointerExit(eventData);
    }

    void IEventInvoker.RemoveAllListeners() {
    }

    void IEventDispatcher<string, bool>.AddListener(System.Action<string, bool> action) {
    }

    void IEventDispatcher<string, bool>.RemoveListener(System.Action<string, bool> action) {
    }

    void ILuaEvent.AddListener(LuaFunction call) {
    }

    void ILuaEvent.RemoveListener(LuaFunction call) {
    }

    Transform IUIElement.transform {
      get => base.transform;
    }

    /// <summary>
    /// Lets code press or release the skill without pointer input, through the current trigger.
    /// </summary>
    void IUIPressable.ManualInvoke(bool on) {
      if (_trigger) _trigger.OnManualTrigger(on);
    }
  }
}
