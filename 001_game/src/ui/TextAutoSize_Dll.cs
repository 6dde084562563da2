/*
 * Keeps a Text's rect sized to its content. On enable it registers resize with the Text's
 * dirty-layout callback, so every layout change resizes it, and on disable it unregisters.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace game.ui
{
    /// <summary>
    /// Sizes the text beside it to its preferred width, up to maxWidth, and to the height the text
    /// then needs.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class TextAutoSize_Dll : UIBehaviour
    {
        public float maxWidth = 300;
        private Text _text;

        protected override void OnEnable()
        {
            base.OnEnable();
            _text = GetComponent<Text>();
            if (_text)
            {
                _text.RegisterDirtyLayoutCallback(resize);
            }
            // Resizes once at enable, because the callback only fires on later changes.
            resize();
        }

        protected override void OnDisable()
        {
            if (_text)
            {
                _text.UnregisterDirtyLayoutCallback(resize);
            }
            base.OnDisable();
        }

        private void resize()
        {
            if (!_text) return;
            var rt = _text.rectTransform;
            // Width is set before height because the Text measures its preferred height at its
            // current width. For example, a 500-wide line capped at 300 wraps and gets taller.
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Min(_text.preferredWidth, maxWidth));
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _text.preferredHeight);
        }
    }
}
