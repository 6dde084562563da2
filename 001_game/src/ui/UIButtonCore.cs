/*
 * Base for labelled UI controls that show text, an image key, or both, as chosen by the LabelType
 * flags. Setters store the label and flag Data. Draw finds the text and image components during
 * the TextStyle step and writes the label into them during the Data step. A Style draw always
 * re-flags TextStyle, so the lookups run before the Data step needs them.
 */
using pure;
using pure.lang;
using pure.refactor;
using System;
using System.ComponentModel;
using pure.ui;
using pure.utils.debug;
using pure.utils.memory;
using UnityEngine;
using pure.utils.task;


namespace game.ui
{
	public abstract class UIButtonCore : UICore ,ILangElement,IValueField<string>
	{
		/// <summary>
		/// Flag values combine: 3 means both text and image are shown.
		/// </summary>
		[Flags]
		public enum LabelType
		{
			[Description("文字")] Text = 1,
			[Description("图片")] Image = 2 ,
		}
	
		[EnumFlag]
		public  LabelType  labelType= LabelType.Text;
		[SerializeField]
		private  bool _multiLang ;
		[SerializeField]
		private string _langKey=string.Empty;


		[SerializeField]
		[LangImage]
		private string _labelImage = string.Empty;
		[SerializeField]
		private string _text = "Label";
		[SerializeField]
		TextStyle _textStyle = new TextStyle();


		public bool multiLang { 
			get{
				return _multiLang;
			}
			set{
				_multiLang = value;
			}
		}

		TextBase _field;
		
		LangImage_Dll _image;

		public string langContent {
			get
			{
				return _text;
			}
		}

		public string langKey {

			get{
				return _langKey;
			}
			set{
				_langKey = value;
			}
		}

		public string labelImage {

			get{
				return _labelImage;
			}
			set{

				if( _labelImage != value)
				{
					_labelImage = value;
					Invalidate(InvalidateType.Data);
				}
			}
		}

		public string text{
			get{
				return _text;
			}
			set{
				if( _text != value)
				{
					
					_text = value; 
					Invalidate (InvalidateType.Data);
				}
			}
		}

		public TextStyle textStyle{

			get{
				return _textStyle;
			}
		}

		/// <summary>
		/// Assigns through the text property, so an unchanged value does not flag Data.
		/// </summary>
		public void Restore( string val )
		{

			text = val;
		}

		protected override void Draw ()
		{

			if (IsInvalidate (InvalidateType.Style)) {

				DrawStyle ();
				Invalidate (InvalidateType.TextStyle, false);
			}

			if (IsInvalidate (InvalidateType.TextStyle)) {

				draw_textstyle ();
			}


			if (IsInvalidate (InvalidateType.Data)) {

                draw_text ();
            }
        }


		protected virtual TextBase GetTextField( )
		{
			return  GetComponentInChildren<TextBase>();
		}

		protected virtual LangImage_Dll GetLangImage( )
		{
			return GetComponentInChildren<LangImage_Dll>();
		}


		private void draw_textstyle()
		{

			// The field and image are looked up again on every TextStyle draw; draw_text uses only
			// these cached references.
			_field = GetTextField();

			_image = GetLangImage();

			if (( labelType & LabelType.Text )!= 0) {

				if (_field) {
					_field.enabled = true;
				
					_textStyle.Validate (_field);
				}
			} else {
				if (_field) {
					_field.enabled=false;
					_field = null;
				}

			}

			if ((labelType & LabelType.Image) != 0)
            {
            
				if (_image)
				{
					_image.enabled=true;
				}

			}else
	        {
				if (_image)
				{
					// With the Image flag off, a Static-source image stays enabled and an image
					// from any other source is disabled.
					_image.enabled = _image.source==LangImage_Dll.Source.Static;
					_image = null;
				}

			}
        }

		private void draw_text()
		{
			if( (labelType & LabelType.Text ) !=0)
			{
				if ( _field ) 
				{
                    _field.text = text;
                }
                else
                {
                    // Logged when the Text flag is set but no text component was found.
                    GlobalLogger.Error($"{transform.GetFullPath()}. prefab {prefab} has no Text");
                }
            }
            if ((labelType & LabelType.Image) != 0)
            {
                if (_image)
                {
                    _image.icon = _labelImage;
                }
                else
                {
                    GlobalLogger.Error($"{transform.GetFullPath()}. prefab {prefab} has no image");
                }
            }
        }

		void IValueField<string>.SetValue (string val)
		{
            // The Image flag wins: with labelType 3, a string value goes to labelImage and the
            // text is left as it was.
            if ((labelType & LabelType.Image) != 0)
            {
                labelImage = val;
            }
            else{

                text = val;
            }
		}

		string IValueField<string>.GetValue ()
		{
            // Reads follow the same rule and return the image key whenever the Image flag is set.
            if ((labelType & LabelType.Image) != 0)
            {
                return _labelImage;
            }
            return _text;
        }
	}
}
