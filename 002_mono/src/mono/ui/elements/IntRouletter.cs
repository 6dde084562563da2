/*
 * Writes prefix plus target times ratio, truncated toward zero, into the text field. The redraw
 * happens only when an animation applies properties. IValueField sets and reads target.
 */
using UnityEngine;
using UnityEngine.UI;
using pure.ui;
using UnityEngine.EventSystems;
using game.ui;

namespace mono.ui.elements
{
    [ExecuteInEditMode]
    public sealed class IntRouletter : UIBehaviour, IValueField<int>
    {
        public string prefix = string.Empty;
        public game.ui.PText_Dll text;

        [Range(0, 1)]
        public float ratio = 0f;
        public int target = 100;

        protected override void OnDidApplyAnimationProperties()
        {
            draw_field();
        }
        
        private void draw_field()
        {
            // With target 100 and ratio 0.37, n is 37; SetValue alone does not redraw.
            var n = (int)(target * ratio);
            if(text)
            {
                text.text = string.Format("{0}{1}", prefix, n.ToString());
            }
        }

        void IValueField<int>.SetValue(int val)
        {
            target = val;
        }

        int IValueField<int>.GetValue()
        {
            return target;
        }
    }
}
