/*
 * Wraps an existing GameObject as a list item instead of creating one. The constructor takes the
 * object's RectTransform as the renderer, hides and stores a child named focus, and restores its
 * UI text through XLang. Creating, clearing and moving the renderer do nothing. AddToParent runs
 * itemAction.OnInit once, and removal disposes the item only when asked.
 */
using pure.lang;
using pure.ui;
using pure.utils.memory;
using UnityEngine;

namespace game.ui
{
    public class FixSelecableItem : SelectableItemBase
    {
        private bool _inited;

        public FixSelecableItem(GameObject go)
        {
            renderer = go.GetComponent<RectTransform>();
            var focus = renderer.Find("focus") as RectTransform;
            if (focus)
            {
                GameObjectUtils.SetActive(focus.gameObject, false);
                this.focus = focus.gameObject;
            }
            XLang.RestoreUI(renderer);
        }

        protected override void CreateRenderer(GameObject template, RectTransform p)
        {
        }

        protected override void ClearRenderer()
        {
        }

        public override void AddToParent(RectTransform parent)
        {
            if (!_inited && itemAction != null)
                itemAction.OnInit(this, data);
            _inited = true;
        }

        public override void RemoveFromParent(bool autoDispose)
        {
            if (autoDispose)
                Dispose();
        }

        protected override void CalcPreferSize()
        {
            // Preferred size is not computed for this item, so calling this throws.
            throw new System.NotImplementedException("not suppose happen");
        }

        protected override void InternalMove(bool onInital)
        {
        }
    }
}
