/*
 * A selectable on/off control with optional group exclusivity through PToggleGroup_Dll, showing
 * graphic when on and self when off. Left clicks and submit events flip the state through Set,
 * which applies group rules, updates both graphics and raises onValueChanged. A left press also
 * plays the sound, and onClick fires after each left click. Enable and disable register and
 * unregister it with its group while keeping the group reference.
 */
using pure.ui;
using pure.utils.events;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace game.ui
{
    [RequireComponent(typeof (RectTransform))]
    public abstract class PToggle_Dll : Selectable, IPointerClickHandler, ISubmitHandler, ICanvasElement
    {
        public Toggle.ToggleTransition toggleTransition = Toggle.ToggleTransition.Fade;
        public Graphic graphic;
        /// <summary>
        /// Shown when the toggle is off, the reverse of graphic.
        /// </summary>
        public Graphic self;
        public AudioSource sound;
        public Toggle.ToggleEvent onValueChanged = new Toggle.ToggleEvent();
        [SerializeField] private bool _isOn;
        [System.NonSerialized] public readonly SimpleEvent onClick = new SimpleEvent();

        private PToggleGroup_Dll _group;

        Transform ICanvasElement.transform
        {
            get { return base.transform; }
        }

        public bool isOn
        {
            get => _isOn;
            // Assigning isOn goes through Set without sending onValueChanged.
            set { Set(value, false); }
        }

        public PToggleGroup_Dll group
        {
            get => _group;
            set
            {
                // Changes apply only at play time; the new group is registered and visuals snap
                // without a fade.
                if (_group != value && Application.isPlaying)
                {
                    SetToggleGroup(value, true);
                    play_effect(true);
                }
            }
        }

        #region ICanvasElement Support

        public virtual void Rebuild(CanvasUpdate executing)
        {
            // During the prelayout pass of a canvas rebuild, the current state is re-sent to
            // onValueChanged.
            if (executing == CanvasUpdate.Prelayout)
                onValueChanged.Invoke(_isOn);
        }

        public virtual void LayoutComplete()
        {
        }

        public virtual void GraphicUpdateComplete()
        {
        }

        #endregion

        protected override void OnEnable()
        {
            base.OnEnable();
            SetToggleGroup(_group, false);
            play_effect(true);
        }

        protected override void OnDidApplyAnimationProperties()
        {
            if (graphic)
            {
                // The state is inferred from the graphic's alpha, with anything not close to zero
                // counted as on; storing it in _isOn first means the following Set call sees a
                // change and does not return early.
                var oldValue = !Mathf.Approximately(graphic.canvasRenderer.GetColor().a, 0);
                if (_isOn != oldValue)
                {
                    _isOn = oldValue;
                    Set(!oldValue, true);
                }
            }

            base.OnDidApplyAnimationProperties();
        }

        private void SetToggleGroup(PToggleGroup_Dll newGroup, bool setMemberValue)
        {
            PToggleGroup_Dll oldGroup = _group;

            // Sometimes IsActive returns false in OnDisable so don't check for it.
            // Rather remove the toggle too often than too little.
            if (_group)
                _group.UnregisterToggle(this);

            // At runtime the group variable should be set but not when calling this method from OnEnable or OnDisable.
            // That's why we use the setMemberValue parameter.
            if (setMemberValue)
                _group = newGroup;

            // Only register to the new group if this Toggle is active.
            if (_group && IsActive())
                _group.RegisterToggle(this);

            // If we are in a new group, and this toggle is on, notify group.
            // Note: Don't refer to m_Group here as it's not guaranteed to have been set.
            if (newGroup && newGroup != oldGroup && _isOn && IsActive())
                newGroup.NotifyToggleOn(this);
        }

        private void Set(bool value, bool sendCallback)
        {
            if (_isOn == value)
                return;

            // if we are in a group and set to true, do group logic
            _isOn = value;
            // Within an active group, turning on keeps the toggle on and notifies the group.
            // Turning off is also undone when the group reports no toggle on and forbids switching
            // off; with allowSwitchOff false and nothing else on, a click that would switch it off
            // leaves it on.
            if (_group && IsActive())
            {
                if (_isOn || (!_group.AnyTogglesOn() && !_group.allowSwitchOff))
                {
                    _isOn = true;
                    _group.NotifyToggleOn(this);
                }
            }

            // The fade is instant only when the transition is None.
            play_effect(toggleTransition == Toggle.ToggleTransition.None);
            if (sendCallback)
                onValueChanged.Invoke(_isOn);
        }

        // update visual
        private void play_effect(bool instant)
        {
            if (graphic)
            {
                // Outside play mode the alpha is set directly; at runtime it cross-fades over 0.1
                // seconds, or at once when instant.
                if (!Application.isPlaying)
                    graphic.canvasRenderer.SetAlpha(!_isOn ? 0f : 1f);
                else
                    graphic.CrossFadeAlpha(!_isOn ? 0f : 1f, !instant ? 0.1f : 0f, true);
            }

            if (self)
            {
                if (!Application.isPlaying)
                    self.canvasRenderer.SetAlpha(!_isOn ? 1f : 0f);
                else
                    self.CrossFadeAlpha(!_isOn ? 1f : 0f, !instant ? 0.1f : 0f, true);
            }
        }

        protected override void Start()
        {
            // Syncs the visuals to the serialized state at startup without a fade.
            play_effect(true);
        }

        private void internal_toggle()
        {
            if (!this.IsActive() || !IsInteractable())
                return;

            Set(!_isOn, true);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            // onClick fires after every left click, including clicks where internal_toggle
            // returned early because the toggle is inactive or not interactable.
            internal_toggle();
            onClick.Invoke();
        }

        private void play_sound(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && sound)
                sound.Play();
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            // The sound plays on a left press before base handling, without checking
            // interactability.
            play_sound(eventData);
            base.OnPointerDown(eventData);
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            internal_toggle();
        }

        /// <summary>
        /// Passing false leaves _group set, so OnEnable can register with the same group again.
        /// </summary>
        protected override void OnDisable()
        {
            // Remove from group
            SetToggleGroup(null, false);
            base.OnDisable();
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Listeners are cleared so the destroyed toggle holds no references to subscribers.
            onClick.RemoveAllListeners();
            onValueChanged.RemoveAllListeners();
        }
    }
}
