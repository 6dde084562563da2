/*
 * Feeds an array of data objects into a child PDropDown_Dll as its options and forwards the
 * dropdown's selected index as an event that carries this object's name. Setters flag Data or
 * Size, and Draw rebuilds in the order Style, Size, Data, TextStyle. A Style draw finds the
 * dropdown and re-flags the other three, so a new dropdown is filled in during the same pass.
 * While no dropdown is bound, the layout, data and text style draws do nothing.
 */
using System;
using System.Collections.Generic;
using pure;
using pure.ui;
using UnityEngine;
using UnityEngine.UI;
using pure.utils.events;
using System.Linq;
using UnityEngine.Events;
using XLua;
using pure.utils.task;

namespace game.ui
{
	public	abstract class UICombobox_Dll: UICore ,IUIChangable<int>,IEventDispatcher<string,int>,ILuaEvent
	{
		 public	TextStyle captionText{
			get{
				return _captionText;
			}
		}

        public TextStyle itemText{
			get{
				return _itemText;
			}
		}
 

		
		public	object[]	 datas{

			get{
				return _datas;
			}
			set{
				// Compared by reference, so changing entries inside the same array does not flag
				// Data.
				if( _datas != value)	
				{
					_datas = value;
					Invalidate(InvalidateType.Data);
				}
			}
		}

		public	int rowCount{
			get{

				return _rowCount;
			}
			set{ 
				// Row count affects only the template height, so it flags Size rather than Data.
				if( _rowCount != value)
				{
					_rowCount = value;
					Invalidate(InvalidateType.Size);
				}
			}
		}


		[SerializeField]
		TextStyle _captionText = new TextStyle();

		[SerializeField]
		TextStyle _itemText = new TextStyle();
		
		[SerializeField]
		int _rowCount = 3;
		[NonSerialized]
		object[]	 _datas;
		[NonSerialized]
		readonly SimpleEvent<string,int> _event = new SimpleEvent<string, int>();
		
		[NonSerialized]
		PDropDown_Dll _trigger;

        protected  override void Draw()
        {
            if( IsInvalidate ( InvalidateType.Style))
            {
                DrawStyle();
                Invalidate( InvalidateType.Size , false );
                Invalidate( InvalidateType.TextStyle , false );
                Invalidate( InvalidateType.Data, false );
            }
            if( IsInvalidate( InvalidateType.Size)) 
            {
                DrawLayout();
            }
            if( IsInvalidate( InvalidateType.Data)) 
            {
                DrawData();
            }
            if( IsInvalidate( InvalidateType.TextStyle)) 
            {
                DrawTextStyle();
            }
        }

        protected override void DrawStyle ()
        {
            base.DrawStyle();

            SetTrigger(GetComponentInChildren<PDropDown_Dll>());
        }


        private void SetTrigger( PDropDown_Dll value )
		{


			// The old dropdown is unhooked before switching, so a replaced child does not keep
			// calling OnValueChanged.
			if ( _trigger )
			{
				_trigger.onValueChanged.RemoveListener(OnValueChanged);
			}

			_trigger = value;

			if ( _trigger )
			{
				_trigger.onValueChanged.AddListener(OnValueChanged);
			}
		}

		void OnValueChanged( int val  )
		{
			// Passes the dropdown's option index, which matches the position in datas because one
			// option is built per element.
			_event.Invoke(name, val);
		}

		void DrawLayout()
		{
			if( _trigger )
			{
				var subcontent = _trigger.GetContent();

				var item = _trigger.GetItemRect();

				var rect = subcontent.rect;
				var rect2 = item.rect;


				// Offset of the item rect's bottom-left from the content's bottom-left, plus the
				// item's local position; its y is the offset used in the height below.
				var localPos = rect2.min - rect.min + (Vector2)item.localPosition ;


				var dropDown = _trigger.template;


				// Height = offset + rowCount rows; e.g. offset 10, row height 30, 3 rows gives
				// 100. Width is kept from the current sizeDelta on each layout draw.
				dropDown.sizeDelta =new Vector2(dropDown.sizeDelta.x , localPos.y + rect2.height*_rowCount);
			}
			
		}

		void DrawData()
		{
			if( !_trigger ){
				
				return;
			}


			// A null or empty array clears the options instead of leaving the previous ones shown.
			if( _datas == null || _datas.Length == 0)
			{

				if( _trigger ){
					_trigger.options.Clear();
				}
				return;
			}
			
		
			
			var list = new List<ProvideData>();
			
			for( int i = 0; i < _datas.Length ;  i++)
			{
				var val = _datas[i];

				// Objects that are neither label data nor image data give an option with no text.
				ProvideData provideData =new ProvideData();

				if ( val is ILabelData )
				{
					provideData.text = (val as ILabelData).GetLabel();
				}

				// Image data shows its image key only when it has no label; the key names no
				// loaded sprite, so the option's image stays unset.
				if ( val is IImageData )
				{
					provideData.text ??= (val as IImageData).GetImage();
				}
				list.Add(provideData);
				
			}

			// The options list is replaced as a whole, with one entry for each element of datas.
			_trigger.options =  list;

			
		}

		void DrawTextStyle()
		{

			if( _trigger)
			{

				_captionText.Validate( _trigger.captionText );

				_itemText.Validate( _trigger.itemText );
			}
		}
		
		public void RemoveAllListeners()
		{
			_event.RemoveAllListeners();
		}

		public void AddListener(Action<string, int> action)
		{
			_event.AddListener(action);
		}

		public void RemoveListener(Action<string, int> action)
		{ 
			_event.RemoveListener(action);
		}

    

        public void AddListener(LuaFunction call)
		{

			_event.AddListener(call.Cast<Action<string,int>>());
		}

		public void RemoveListener(LuaFunction call)
		{
			_event.RemoveListener(call.Cast<Action<string,int>>());
		}


		protected override void OnDestroy()
		{
			RemoveAllListeners();
			base.OnDestroy();
		}
    }
}
