/*
 * Shows a rich-text string through a PRichText_Dll found among its children, redrawing in three
 * chained stages. Setting text to a different value marks only Data invalid. In Draw, a Prefab
 * invalidation runs DrawStyle, which finds the child field, then marks TextStyle; TextStyle
 * applies _textStyle to that field and marks Data; Data copies _text into it. Because of this
 * order, each stage marks the next before that one is tested. DrawTextFormat and DrawData rely on
 * _field having been set by DrawStyle.
 */
using UnityEngine;

namespace game.ui
{
    public abstract class UIRichText_Dll : pure.ui.UICore
    {
        [System.NonSerialized]
        private PRichText_Dll _field;

        [SerializeField]
        private string _text = string.Empty;

        public string text
        {
            get
            {
                return this._text;
            }
            set
            {
                if (this._text != value)
                {
                    this._text = value;
                    base.Invalidate(pure.utils.task.InvalidateType.Data);
                }
            }
        }
        
        [SerializeField]
        private pure.ui.TextStyle _textStyle = new pure.ui.TextStyle();

        public pure.ui.TextStyle textStyle
        {
            get
            {
                return this._textStyle;
            }
        }

        protected override void Draw()
        {
            if (base.IsInvalidate(pure.utils.task.InvalidateType.Prefab))
            {
                this.DrawStyle();
                base.Invalidate(pure.utils.task.InvalidateType.TextStyle, false);
            }
            if (base.IsInvalidate(pure.utils.task.InvalidateType.TextStyle))
            {
                this.DrawTextFormat();
                base.Invalidate(pure.utils.task.InvalidateType.Data, false);
            }
            if (base.IsInvalidate(pure.utils.task.InvalidateType.Data))
            {
                this.DrawData();
            }
        }

        protected override void DrawStyle()
        {
            base.DrawStyle();
            this._field = base.GetComponentInChildren<PRichText_Dll>();
        }

        private void DrawTextFormat()
        {
            this._textStyle.Validate(this._field);
        }

        private void DrawData()
        {
            this._field.text = this._text;
        }
    }
}
