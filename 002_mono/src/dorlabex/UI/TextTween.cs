/*
 * Scrolls a PText back and forth inside a mask when its laid-out width exceeds maskWidth. When the
 * text fits, it is returned to originalRectTransform's position. Play runs again whenever the
 * text's vertices are marked dirty.
 */
using  mono.ui.elements;
using pure.utils.tween;
using pure.utils.tween.extension;
using UnityEngine;

namespace dorlabex.UI
{
    public class TextTween : MonoBehaviour, pure.ui.IUIElement
    {
        public PText text;
        public float maskWidth;
        public RectTransform startRectTransform;
        public RectTransform originalRectTransform;
        public TweenWrapMode tweenWrapMode = (TweenWrapMode)2;
        public EaseType tweenEase;
        
        TweenLite<Vector2> _t;

        int wide;

        /// <summary>
        /// The scroll distance is the overflow. Example: width 300 and mask 200 give diff 100, so
        /// with start x 0 the text starts at 50 and tweens to -50 over 2 seconds. A running tween
        /// is kept as is, even if the width changes, until the text fits again.
        /// </summary>
        public void Play()
        {
            if (!text) return;

            float txtWidth = text.rectTransform.rect.width;
            bool shouldMove = txtWidth > maskWidth;

            if (shouldMove && _t == null)
            {
                var diff  = txtWidth - maskWidth;
                var start = startRectTransform.anchoredPosition;
                var s = new Vector2(start.x + diff/2 , start.y);
                text.rectTransform.anchoredPosition = s;
                var d = new Vector2(s.x - diff, s.y);
            
                _t = text.rectTransform.TweenMoveTo(d).SetDuration(2f).SetEaseType(tweenEase).SetLoopType(tweenWrapMode);
                _t.Play();
            }
            else if (!shouldMove && _t != null)
            {
               _t.Release();
                _t = null;
            }

            if (!shouldMove)
            {
                BackToOriginalPosition();
            }
        }

        void Awake()
        {
            if (_t != null)
            {
                _t.Release();
                _t = null;
            }

            // Registers Play so every change to the text rechecks the overflow; text must be
            // assigned before Awake runs.
            text.RegisterDirtyVerticesCallback(Play);
        }

        void OnDisable()
        {
            // Releasing the tween here lets the next Play build a fresh one.
            if (_t != null)
            {
                _t.Release();
                _t = null;
            }
        }

        void BackToOriginalPosition(){
        

            if(originalRectTransform != null)
            {
                
                text.rectTransform.anchoredPosition = originalRectTransform.anchoredPosition;
            }

        }

        string pure.ui.IUIElement.name => base.name;

        Transform pure.ui.IUIElement.transform => base.transform;
    }
}
