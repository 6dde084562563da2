/*
 * Mirrors serialized slider settings onto a child Slider and republishes its changes as named
 * events. Each property setter updates its backing field and pushes the value only when a Slider
 * is bound. DrawStyle, run on a style invalidation, finds the child Slider, binds a listener to it
 * through set_slider and pushes every field. User changes update _value and fire the event with
 * the GameObject name. OnDisable and OnDestroy unbind the Slider, so it has to be found again by a
 * later style pass.
 */
using System;
using pure.utils.events;
using pure.utils.task;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using XLua;

namespace pure.ui
{
    public abstract class UISlider_Dll : UICore, IRangeField<float>, IValueField<float>, IUIChangable<float>,
        IEventDispatcher<string, float>, IEventInvoker, ILuaEvent
    {
        [SerializeField] private Slider.Direction _direction = Slider.Direction.LeftToRight;

        /// <summary>
        /// Null until DrawStyle finds a child Slider, and reset to null on disable and destroy.
        /// </summary>
        [NonSerialized] private Slider _slider = null;
        [SerializeField] private bool _wholeNumbers = false;
        [SerializeField] private float _minValue = 0;
        [SerializeField] private float _maxValue = 1;
        [SerializeField] private float _value = 0;

        /// <summary>
        /// Listeners receive the GameObject name and the new value.
        /// </summary>
        [NonSerialized] private readonly SimpleEvent<string, float> _events = new SimpleEvent<string, float>();

        public Slider.Direction direction
        {
            get => _direction;
            set
            {
                if (_direction != value)
                {
                    _direction = value;
                    if (_slider)
                        _slider.direction = _direction;
                }
            }
        }

        public bool wholeNumbers
        {
            get => _wholeNumbers;
            set
            {
                if (_wholeNumbers != value)
                {
                    _wholeNumbers = value;
                    if (_slider)
                        _slider.wholeNumbers = _wholeNumbers;
                }
            }
        }

        public float minValue
        {
            get => _minValue;
            set
            {
                if (!_minValue.Equals(value))
                {
                    _minValue = value;
                    if (_slider)
                        _slider.minValue = _minValue;
                }
            }
        }

        public float maxValue
        {
            get => _maxValue;
            set
            {
                if (!_maxValue.Equals(value))
                {
                    _maxValue = value;
                    if (_slider)
                        _slider.maxValue = _maxValue;
                }
            }
        }

        /// <summary>
        /// No equality check, so every assignment is pushed to the Slider, which clamps it to its
        /// range.
        /// </summary>
        public float value
        {
            get => _value;
            set
            {
                _value = value;
                if (_slider)
                    _slider.value = value;
            }
        }

        protected override void Draw()
        {
            if (IsInvalidate(InvalidateType.Style))
            {
                DrawStyle();
            }
        }

        protected override void DrawStyle()
        {
            base.DrawStyle();
            // set_slider removes the listener from any earlier Slider first, so repeated style
            // passes do not stack callbacks.
            set_slider(GetComponentInChildren<Slider>());
            if (_slider)
            {
                _slider.direction = _direction;
                _slider.wholeNumbers = _wholeNumbers;
                _slider.maxValue = _maxValue;
                _slider.minValue = _minValue;
                // Value goes last so the Slider clamps and rounds it against the range and
                // wholeNumbers just set; for example, _value 5 with range 0 to 1 shows as 1.
                _slider.value = _value;
            }
        }

        private void set_slider(Slider tgt)
        {
            if (_slider)
            {
                _slider.onValueChanged.RemoveListener(on_slider_change);
            }

            // Swapping the target only after the old listener is removed keeps exactly one Slider
            // wired at a time.
            _slider = tgt;

            if (_slider)
            {
                _slider.onValueChanged.AddListener(on_slider_change);
            }
        }

        private void on_slider_change(float a)
        {
            // Writes the field only and does not push back to the Slider, which would echo the
            // change.
            _value = a;
            _events?.Invoke(name, a);
        }

        protected override void OnDestroy()
        {
            set_slider(null);
            RemoveAllListeners();
            base.OnDestroy();
        }

        /// <summary>
        /// Both bounds are written without a change check; max is pushed before min, as in
        /// DrawStyle.
        /// </summary>
        void IRangeField<float>.SetRange(float min, float max)
        {
            _minValue = min;
            _maxValue = max;
            if (_slider)
            {
                _slider.maxValue = max;
                _slider.minValue = min;
            }
        }

        void IRangeField<float>.GetRange(out float min, out float max)
        {
            min = _minValue;
            max = _maxValue;
        }

        void IValueField<float>.SetValue(float val)
        {
            _value = val;
            if (_slider)
                _slider.value = val;
        }

        float IValueField<float>.GetValue()
        {
            return _value;
        }

        public void RemoveAllListeners()
        {
            _events?.RemoveAllListeners();
        }

        public void AddListener(Action<string, float> action)
        {
            _events.AddListener(action);
        }

        public void RemoveListener(Action<string, float> action)
        {
            _events.RemoveListener(action);
        }

        /// <summary>
        /// XLua's Cast turns the Lua function into the same delegate type the C# listeners use.
        /// </summary>
        public void AddListener(LuaFunction call)
        {
            _events.AddListener(call.Cast<Action<string, float>>());
        }

        public void RemoveListener(LuaFunction call)
        {
            _events.RemoveListener(call.Cast<Action<string, float>>());
        }

        /// <summary>
        /// Unbinding on disable stops a hidden slider from firing events, and the next style pass
        /// binds it again.
        /// </summary>
        protected override void OnDisable()
        {
            set_slider(null);
            base.OnDisable();
        }
    }
}
