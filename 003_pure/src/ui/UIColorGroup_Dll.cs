/*
 * Propagates a tint through a UI hierarchy. Setting color builds a combined color by folding the
 * colors of the UIColorGroup_Dll components found by GetComponentsInParent through ColorUtils.Mix.
 * It then pushes that color to the CanvasRenderer of this object and of its descendants. A
 * descendant with its own group computes its own combined color, and its subtree is left to it.
 * Animation and inspector edits run the same update.
 */
using pure.utils.color;
using UnityEngine;

namespace pure.ui
{
    public abstract class UIColorGroup_Dll : MonoBehaviour
    {
        private Transform _transform;

        public Color color
        {
            get => _color;
            // Assigning an equal color does nothing. A different color recomputes the combined
            // color and repaints the whole subtree.
            set
            {
                if (_color != value)
                {
                    _color = value;
                    UpdateColor();
                }
            }
        }

        /// <summary>
        /// Calculate the multiple color.
        /// </summary>
        private void UpdateColor()
        {
            // The transform is cached lazily on the first update.
            if (!_transform)
            {
                _transform = transform;
            }

            // The combined color must exist before the children are visited, because each of them
            // reads _multiColor.
            CalcMultiple();

            for (int i = 0, c = _transform.childCount; i < c; i++)
            {
                UpdateChildren(_color, _transform.GetChild(i));
            }

            var comp = _transform.GetComponent<CanvasRenderer>();
            if (comp)
            {
                comp.SetColor(_multiColor);
            }
        }

        private void UpdateChildren(Color c, Transform t)
        {
            // A nested group takes over here. It recomputes its own combined color and repaints
            // its own subtree, so this recursion stops at it.
            var grp = t.GetComponent<UIColorGroup_Dll>();
            if (grp)
            {
                grp.UpdateColor();
                return;
            }

            var comp = t.GetComponent<CanvasRenderer>();
            if (comp)
            {
                comp.SetColor(_multiColor);
            }

            for (int i = 0, cnt = t.childCount; i < cnt; i++)
            {
                UpdateChildren(_color, t.GetChild(i));
            }
        }

        private void CalcMultiple()
        {
            // Unity's GetComponentsInParent includes components on this same GameObject, so the
            // list starts with this group and then walks upward.
            var colorGroups = GetComponentsInParent<UIColorGroup_Dll>();
            _multiColor = _color;
            for (int i = 0; i < colorGroups.Length; i++)
            {
                _multiColor = ColorUtils.Mix(_multiColor, colorGroups[i]._color);
            }
        }


        /// <summary>
        /// Unity calls this after animation writes serialized fields directly. Animated _color
        /// values bypass the property setter, so they need an explicit update here.
        /// </summary>
        protected void OnDidApplyAnimationProperties()
        {
            UpdateColor();
        }

        protected void OnValidate()
        {
            UpdateColor();
        }

        [SerializeField]
        private Color _color = Color.white;

        private Color _multiColor = Color.white;
    }
}
