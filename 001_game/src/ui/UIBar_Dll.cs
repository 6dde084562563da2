/*
 * Wraps a child PBar_Dll and copies this component's serialized range, direction, tween and text
 * settings onto it through an invalidate-then-draw cycle. Property setters and the interface
 * members only store a value and flag Data or Setting. Draw later applies the flagged groups, and
 * a Style pass first finds the bar and pushes every setting at once. The component is exposed as a
 * float value, a float range, a bool (the wholeNumber flag) and a string (the bar's label text).
 */
using System;
using pure;
using pure.ui;
using pure.utils.task;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
namespace game.ui
{
    public abstract class UIBar_Dll : UICore , IValueField<float> , IRangeField<float>, IValueField<bool>, IValueField<string>
    
    {
	    [SerializeField]
	    private Slider.Direction _direction;
	    [SerializeField]
	    private float _value = 0.5f;
	    [SerializeField]
	    [HideInInspector]
	    private float _tweenDuration = 0.5f;
	    
	    public PBar_Dll.TweenMode tweenMode;
	    public float maxValue = 1;
	    
	    public float minValue = 0;
	    
	    public bool wholeNumber=false;


	    
	    [SerializeField]
	    private TextStyle _textStyle = new TextStyle();
	    
	    
	    public float value
	    {
		    get
		    {
			    return _value;
		    }
		    set
		    {
			    // Clamps before rounding: with range 0..10 and wholeNumber on, 12.6 becomes 10,
			    // and 2.5 becomes 2 because Mathf.Round sends halves to the even number.
			    value = Mathf.Clamp(value, minValue, maxValue);
			    if (wholeNumber)
			    {
				    value = Mathf.Round(value);
			    }


			    // Only a real change flags Data, so assigning the same value again causes no
			    // redraw.
			    if (!_value.Equals(value))
			    {
				    _value = value;
				    Invalidate(InvalidateType.Data);


			    }
		    }
	    }
	    public Slider.Direction direction
	    {
		    get
		    {
			    return _direction;
		    }
		    set
		    {
			    if (_direction != value)
			    {
				    _direction = value;
				    Invalidate(InvalidateType.Setting);
			    }
		    }
	    }
	    public float tweenDuration
	    {
		    get
		    {
			    return _tweenDuration;
		    }
		    set
		    {
				// Negative durations are stored as 0.
				value = value < 0 ? 0 : value;
			    if (!_tweenDuration.Equals(value))
			    {
				    _tweenDuration = value;
				    Invalidate(InvalidateType.Setting);
			    }
		    }
	    }
	    
	    public float normalizedValue
	    {
		    get
		    {
			    // Returns 0 until a Style draw has found the child bar.
			    if (!_bar)
			    {
				    return 0;
			    }

			    return _bar.normalizedValue;
		    }
	    }


	    
	    private string _text = string.Empty;


	    [NonSerialized]
	    private PBar_Dll _bar;


	    protected override void Draw()
	    {
		    if (IsInvalidate(InvalidateType.Style))
		    {
			    DrawStyle();
			    // After the style rebuild, Data and Setting are flagged again so the checks
			    // further down this pass also see them as invalid.
			    Invalidate(InvalidateType.Data,false);
			    Invalidate(InvalidateType.Setting, false);
		    }
		    if (IsInvalidate(InvalidateType.Setting))
		    {
			    draw_setting();
		    }

		    if (IsInvalidate(InvalidateType.TextStyle))
		    {
			    draw_textstyle();
		    }

		    if (IsInvalidate(InvalidateType.Data))
		    {
			    draw_data();
		    }
	    }


	    protected override void DrawStyle()
	    {
		    base.DrawStyle();
		    _bar = GetComponentInChildren<PBar_Dll>();


		    _bar.maxValue = maxValue;

		    _bar.minValue = minValue;

		    _bar.wholeNumber = wholeNumber;


		    _bar.direction = direction;


		    _bar.tweenDuraton = tweenDuration;
		    _bar.tweenMode = tweenMode;

		    // The first value goes in through SetValue, while later Data draws assign the bar's
		    // value property.
		    _bar.SetValue(_value);

	    }

	    private void draw_data()
	    {
		    _bar.value = _value;
		    if (_bar.textfield)
		    {
			    _bar.textfield.text = _text;
		    }
	    }
	    private void draw_textstyle()
	    {

		    if (_bar && _bar.textfield)
		    {

			    _textStyle.Validate(_bar.textfield);
		    }
	    }
	    private void draw_setting()
	    {

		    if (_bar)
		    {
			    _bar.maxValue = maxValue;
			    _bar.minValue = minValue;
			    _bar.wholeNumber = wholeNumber;
			    _bar.direction = _direction;
			    _bar.tweenMode = tweenMode;
			    _bar.tweenDuraton = _tweenDuration;
		    }
	    }



	    void IValueField<float>.SetValue(float val)
	    {

		    value = val;
	    }

	    float IValueField<float>.GetValue()
	    {
		    return _value;
	    }

	    void IValueField<bool>.SetValue(bool val)
	    {

		    // Changing wholeNumber does not round the stored value; only later assignments through
		    // value are rounded.
		    wholeNumber = val;
		    Invalidate(InvalidateType.Setting);
	    }

	    bool IValueField<bool>.GetValue()
	    {
		    return  wholeNumber;
	    }

	    void IValueField<string>.SetValue(string val)
	    {
		    if (_text != val)
		    {
			    _text = val;
			    Invalidate(InvalidateType.Data);
		    }


	    }

	    string IValueField<string>.GetValue()
	    {
		    // Reads the text the bar currently shows, so it can lag behind a string SetValue until
		    // the next Data draw, and it is empty when there is no bar or text field.
		    return !_bar || !_bar.textfield ? string.Empty : _bar.textfield.text;
	    }

	    void IRangeField<float>.SetRange(float min, float max)
	    {

		    // The current value is not re-clamped to the new range here.
		    minValue = min;
		    maxValue = max;
		    Invalidate(InvalidateType.Setting);
	    }

	    void IRangeField<float>.GetRange(out float min, out float max)
	    {
		    min = minValue;
		    max=maxValue;
	    }
    }
}
