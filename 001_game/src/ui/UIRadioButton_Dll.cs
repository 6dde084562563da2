/*
 * Button that links the PToggle_Dll found among its children to a PToggleGroup_Dll. On each style
 * draw the current toggle is removed from the group before the base redraw, then the toggle found
 * afterwards is added. Changing the group passes it to the current toggle. isOn reads the toggle
 * and is false when there is none. Disable and destroy remove the toggle from the group.
 */
using UnityEngine;

namespace game.ui
{
    public abstract class UIRadioButton_Dll : UIButtonCore
    {
        [SerializeField]
        private PToggleGroup_Dll _group;

        public PToggleGroup_Dll group
        {
            get => _group;
            set
            {
                if (_group != value)
                {
                    _group = value;

                    if (_trigger)
                    {
                        _trigger.group = _group;
                    }
                }
            }
        }

        /// <summary>
        /// False when there is no toggle.
        /// </summary>
        public bool isOn => _trigger && _trigger.isOn;

        private PToggle_Dll _trigger;

        protected override void DrawStyle()
        {
            SetToggleTrigger(null);
            
            base.DrawStyle(); 
            
            // Picks up the first PToggle_Dll on this object or its active children after the base
            // style has been drawn.
            SetToggleTrigger(GetComponentInChildren<PToggle_Dll>());
        }

        /// <summary>
        /// The old toggle's group is cleared before the new one is linked, so a replaced toggle
        /// does not stay in the group.
        /// </summary>
        private void SetToggleTrigger(PToggle_Dll value)
        {
            if (_trigger)
            {
                _trigger.group = null;
            }

            _trigger = value;

            if (_trigger)
            {
                _trigger.group = group;
            }
        }

        protected override void OnDisable()
        {
            SetToggleTrigger(null);
            base.OnDisable();
        }

        protected override void OnDestroy()
        {
            SetToggleTrigger(null);
            base.OnDestroy();
        }
    }
}
