/*
 * Accepts a target object through a write-only property.
 */
namespace game.ui {
    public interface IAutoPosition {
        object target { set; }
    }

}
