/*
 * Draws a value between minValue and maxValue as two stacked bars, "over" and "base". Each bar is
 * either a Filled PImage_Dll driven by fillAmount or a RectTransform whose anchors stretch along
 * the direction's axis. Writing value clamps it and, in play mode and when TweenMode allows the
 * direction, snaps one bar to the new ratio while a FloatTween animates the other from the old
 * ratio. SetValue, changing direction and enabling all draw both bars at once and stop any tween.
 * Parent containers and images are looked up once, on first draw.
 */
using System;
using System.ComponentModel;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace game.ui
{
    public abstract class PBar_Dll : UIBehaviour
    {
        /// <summary>
        /// Flags, so both bits together tween in either direction; with no bits set every change
        /// jumps.
        /// </summary>
        [Flags]
        public enum TweenMode
        {
            [Description("增加")]
            Increase = 0x01,
            [Description("减少")]
            Decrease = 0x02,
        }

        private Slider.Direction _direction;
        private pure.ui.TweenRunner<pure.ui.FloatTween> _tweener = new pure.ui.TweenRunner<pure.ui.FloatTween>();
        /// <summary>
        /// These public fields are NonSerialized, so they aren't saved with the component and start
        /// from their initializers.
        /// </summary>
        [NonSerialized]
        public float tweenDuraton = 0.5f;
        [NonSerialized]
        public TweenMode tweenMode;
        [NonSerialized]
        public float maxValue = 1;
        [SerializeField]
        private RectTransform _overRect;
        [SerializeField]
        private RectTransform _baseRect;
        [NonSerialized]
        public bool wholeNumber = false;
        [NonSerialized]
        public float minValue;
        private float _value = 0.5f;
        private RectTransform _overContainerRect;
        private pure.ui.PImage_Dll _overImage;
        private RectTransform _baseContainerRect ;
        private pure.ui.PImage_Dll _baseImage;
        public TextBase textfield;
        private bool _referenceCached;
        /// <summary>
        /// True while the tween drives the over bar (after an increase), false while it drives the
        /// base bar.
        /// </summary>
        private bool _tweenbar;

        public Slider.Direction direction
        {
            get { return this._direction; }
            set
            {
                if (this._direction != value)
                {
                    this._direction = value;
                    this.draw_no_tween();
                }
            }
        }

        private int axis
        {
            // 0 for horizontal directions and 1 for vertical; used as the anchor component to
            // change.
            get { return this._direction == Slider.Direction.LeftToRight || this._direction == Slider.Direction.RightToLeft ? 0 : 1; }
        }

        private bool reverseValue
        {
            // True when the bar fills from the right or the top end.
            get { return this._direction == Slider.Direction.RightToLeft || this._direction == Slider.Direction.TopToBottom; }
        }

        public RectTransform overRect
        {
            get { return this._overRect; }
            set { this._overRect = value; }
        }

        public RectTransform baseRect
        {
            get { return this._baseRect; }
            set { this._baseRect = value; }
        }

        public float normalizedValue
        {
            get
            {
                // Returns 0 when the bounds are about equal; otherwise, for example, min 0, max
                // 200 and value 50 give 0.25.
                if (Mathf.Approximately(this.minValue, this.maxValue))
                    return 0;
                return Mathf.InverseLerp(this.minValue, this.maxValue, this._value);
            }
            set { this.value = Mathf.Lerp(this.minValue, this.maxValue, value); }
        }

        public float value
        {
            get
            {
                return this._value;
            }
            set
            {
                // Clamped and, with wholeNumber, rounded before comparing, so a write that lands
                // on the current value draws nothing; the signed change picks the tween direction.
                value = Mathf.Clamp(value, this.minValue, this.maxValue);
                if (this.wholeNumber) value = Mathf.Round(value);
                if (value.Equals(this._value)) return;
                var delta = value - this._value;
                this._value = value;
                this.draw_ratio(delta);
            }
        }

        public void SetValue(float val)
        {
            val = Mathf.Clamp(val, this.minValue, this.maxValue);
            if (this.wholeNumber) val = Mathf.Round(val);
            if (this._value.Equals(val)) return;
            this._value = val;
            this.draw_no_tween();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            this.draw_no_tween();
        }

        private void ensure_reference()
        {
            // Containers and images are found only once; later assignments to overRect or baseRect
            // don't refresh them.
            if (this._referenceCached) return;
            cache_reference(this._baseRect, ref this._baseContainerRect, out this._baseImage);
            cache_reference( this._overRect, ref this._overContainerRect, out this._overImage);
            this._referenceCached = true;
        }

        static void cache_reference(RectTransform rt, ref RectTransform parent, out pure.ui.PImage_Dll img)
        {
            if (rt)
            {
                Transform tr = rt.transform;
                img = rt.GetComponent<pure.ui.PImage_Dll>();
                // The container is the bar's parent RectTransform, and update_graphic draws
                // nothing without it; when the bar has no parent, the container keeps its previous
                // value.
                if (tr.parent) parent = rt.parent.GetComponent<RectTransform>();
            }
            else
            {
                parent = null;
                img = null;
            }
        }

        private void draw_ratio(float delta)
        {
            // Outside play mode changes are never tweened.
            if (!Application.isPlaying)
            {
                this.draw_no_tween();
                return;
            }
            if(delta > 0)// 增加
            {
                if((this.tweenMode & TweenMode.Increase) != 0)
                {
                    this.draw_tween(delta);
                }
                else
                {
                    this.draw_no_tween();
                }
                return;
            }
            if(delta < 0)// 减少
            {
                if ((this.tweenMode & TweenMode.Decrease) != 0)
                {
                    this.draw_tween(delta);
                }
                else
                {
                    this.draw_no_tween();
                }
                return;
            }
        }

        private void draw_tween(float delta)
        {
            this.ensure_reference();
            this._tweener.Init(this);
            // Converts delta and value into 0–1 ratios. Example: min 0, max 200 and value going 50
            // to 150 give delta 0.5 and ratio 0.75; the base bar jumps to 0.75 and the over bar
            // tweens from 0.25 to 0.75.
            var multiple = 1.0f / (this.maxValue - this.minValue);
            delta = delta * multiple;
            var ratio = (this._value - this.minValue) * multiple;
            if(delta > 0)
            {
                update_graphic(this._baseContainerRect, this._baseRect, this._baseImage, ratio, this.reverseValue, this.axis);
                this._tweenbar = true;
            }
            else
            {
                // On a decrease the over bar drops at once and the base bar tweens from the old
                // ratio down to the new one.
                update_graphic(this._overContainerRect, this._overRect, this._overImage, ratio, this.reverseValue, this.axis);
                this._tweenbar = false;
            }
            var info = new pure.ui.FloatTween()
            {
                duration = this.tweenDuraton,
                startValue = ratio - delta,
                targetValue = ratio,
            };
            info.AddOnChangedCallback(this.set_bar_ratio);
            this._tweener.StartTween(info);
        }

        private void set_bar_ratio(float d)
        {
            if(this._tweenbar)
            {
                update_graphic(this._overContainerRect, this._overRect, this._overImage, d, this.reverseValue, this.axis);
            }
            else
            {
                update_graphic(this._baseContainerRect, this._baseRect, this._baseImage, d, this.reverseValue, this.axis);
            }
        }

        private void draw_no_tween()
        {
            // A running tween would keep redrawing one bar toward the ratio it was started for.
            this._tweener.StopTween();
            this.ensure_reference();
            var ratio = this.normalizedValue;
            // Both bars get the same ratio, ending any gap a tween left.
            update_graphic(this._overContainerRect, this._overRect, this._overImage, ratio, this.reverseValue, this.axis);
            update_graphic(this._baseContainerRect, this._baseRect, this._baseImage, ratio, this.reverseValue, this.axis);
        }

        static void update_graphic(RectTransform container, RectTransform bar, pure.ui.PImage_Dll img, float ratio, bool reverse, int axis)
        {
            if (!container) return;
            var anchorMin = Vector2.zero;
            var anchorMax = Vector2.one;
            // A Filled image shows the ratio through fillAmount, and its anchors are left alone.
            if (img && img.type == Image.Type.Filled)
            {
                img.fillAmount = ratio;
                return;
            }
            if (bar)
            {
                // Only the anchors move and the offsets stay as set. Example: ratio 0.25 on axis 0
                // gives anchors (0,0)–(0.25,1), or (0.75,0)–(1,1) when reversed.
                if (reverse)
                    anchorMin[axis] = 1 - ratio;
                else
                    anchorMax[axis] = ratio;
                bar.anchorMin = anchorMin;
                bar.anchorMax = anchorMax;
            }
        }
    }
}
