/*
 * Base for the skill input triggers owned by a SkillControl_Dll. It reads slot, slot set and
 * availability through the control given to set_control, and falls back to 0 or false when no
 * control is set. It provides empty pointer and manual-trigger hooks for subclasses to override.
 */
namespace game.ui {
  using game.ai.entity;
  using game.manager;
  using pure.ui;
  using UnityEngine;
  using UnityEngine.EventSystems;
  using UnityEngine.UI;

  public abstract class SkillTriggerBase : UIBehaviour {
    private SkillControl_Dll _ctrl;
    internal bool available => _ctrl && _ctrl.available;
    internal int slot => _ctrl ? _ctrl.slot : 0;
    internal int slotSet => _ctrl ? _ctrl.slotSet : 0;

    protected static IAuxIO get_io() {
      // Returns null when the followed target is not an IModelEntity, so callers must check the
      // result.
      if ( !(SceneCenter.followTarget is IModelEntity model) ) return null;
      return model.io;
    }

    internal void set_control(SkillControl_Dll ctrl) {
      this._ctrl = ctrl;
    }

    protected internal virtual void OnPointerDown(PointerEventData evt) {}
    protected internal virtual void OnPointerUp(PointerEventData eventData) { }
    protected internal virtual void OnDrag(PointerEventData eventData) { }
    protected internal virtual void OnPointerExit(PointerEventData eventData) { }

    protected internal virtual void OnManualTrigger(bool on) { }
  }
}
