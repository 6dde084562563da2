using pure.ui;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace game.ui {
    /// <summary>
    /// Puts its panel against the target the mediator hands over (MediatorComp_AutoPosition): a
    /// renderer, a component with a RectTransform, a screen point (Vector2), or a SnapData holding one
    /// of these. The layout passes place one axis each.
    /// </summary>
    public abstract class AutoPosition_Dll : UIBehaviour, IAutoPosition, ILayoutSelfController {
        private object _target;
        private RectTransform _rect;

        public RectTransform rectTransform {
            get {
                if (!_rect) _rect = GetComponent<RectTransform>();
                return _rect;
            }
        }

        /// <summary>
        /// Setting a new target marks the layout for rebuild, so the panel moves on the next pass.
        /// </summary>
        public object target {
            get => _target;
            set {
                _target = value;
                if (IsActive()) {
                    LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
                }
            }
        }

        public void SetLayoutHorizontal() {
            snap(0);
        }

        public void SetLayoutVertical() {
            snap(1);
        }

        /// <summary>
        /// Without a target, or with a target of another kind, the panel stays where it is.
        /// </summary>
        private void snap(int axis) {
            object t = _target;
            if (t is SnapData data) {
                t = data.target;
            }

            if (t is UIRendererBase renderer) {
                if (renderer.GetTransform() is RectTransform rt && rt) {
                    rectTransform.Snap(rt, axis);
                }
            } else if (t is Component comp) {
                if (comp && comp.transform is RectTransform rt) {
                    rectTransform.Snap(rt, axis);
                }
            } else if (t is Vector2 screen) {
                rectTransform.Snap(screen, Vector2.zero, axis);
            }
        }
    }
}
