/*
 * Maps a data list onto item views, keyed by data object in renderHash and placed by a
 * GridLayoutCore, and redraws them lazily through invalidation flags. SetList replaces the data,
 * resets or clears the selection, drops views whose data has left the list, and flags Data. Draw
 * then runs the stages Style, Size, Data, Select, ScrollPreset, Scroll and Render in that order,
 * and each stage flags the stages after it. Items are built by the active IGridFactory, or by
 * _demoFactory when none is set. Item clicks update the selection and are passed to this pane's
 * listeners and to any enclosing IDataPane. The scroll position and an optional pager control are
 * kept in step in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using pure.database;
using pure.ui;
using pure.utils.events;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XLua;

namespace game.ui
{
    [LuaCallCSharp]
    public abstract class UIDataPane_Dll : BaseDataPane, IDataPane, IValueField<object>, IDataList, IPreInstantiatable
    {
        #region Fields
        
        /// <summary>
        /// Skin objects, looked up by object name or by index, and also returned by
        /// GetInstantiatePrefabs.
        /// </summary>
        [SerializeField] private GameObject[] _skinList = Array.Empty<GameObject>();
        
        [SerializeField]
        private int _skinIndex;
        
        [BlackList]
        [SerializeField]
        public UICore controlObj;
        
        /// <summary>
        /// Set from controlObj on each enable, and null when controlObj is not an
        /// ISelectableContainer; OnDisable unsubscribes and clears it.
        /// </summary>
        private ISelectableContainer _pager;
        
        [SerializeField]
        private GridLayoutCore _layout;

        /// <summary>
        /// Filled by the layout in update_content_size and ScrollToIndex; ScrollToIndex also reads
        /// it to work out how far the content can scroll.
        /// </summary>
        [NonSerialized]private Vector2 _contentSize = Vector2.zero;

        /// <summary>
        /// Raised with this pane's name and the item event whenever invoke_clickevent runs.
        /// </summary>
        [NonSerialized]private SimpleEvent<string, ListEvent> _itemEvent = new SimpleEvent<string, ListEvent>();

        /// <summary>
        /// Active item factory; it is null until set through IDataPane.SetFactory or replaced by
        /// _demoFactory in ensure_factory, and it is disposed in OnDestroy.
        /// </summary>
        private IGridFactory _factory;

        /// <summary>
        /// Fallback factory, installed when no factory is set at enable time or when SetFactory
        /// receives null.
        /// </summary>
        private IGridFactory _demoFactory = new GridFactory_Nothing();

        /// <summary>
        /// Called after each scroll draw with the first visible index and the visible count; with
        /// nothing visible it receives 10000000 and 0.
        /// </summary>
        [BlackList]
        public Action<int, int> onScroll;

        #endregion

        #region Implement IDataPane
        //Skin per pane
        public int skinCount => _skinList == null ? 0 : _skinList.Length;

        public int skinIndex
        {
            get => _skinIndex;
            set => _skinIndex = value;
        }

        /// <summary>
        /// Returns the first skin whose object name equals sk, or null when none matches.
        /// </summary>
        GameObject IDataPane.GetSkinAt(string sk)
        {
            foreach (var v in _skinList)
            {
                if (v.name == sk)
                    return v;
            }

            return null;
        }

        /// <summary>
        /// Returns null for a negative or too large index, and when the skin list is null.
        /// </summary>
        public GameObject GetSkinAt(int index)
        {
            if (_skinList != null && index >= 0 && index < _skinList.Length)
                return _skinList[index];

            return null;
        }

        public Action OnRender { get; set; }

        #endregion

        #region override BaseDataPane

        /// <summary>
        /// Runs on every enable, so the pager subscription, the layout lookup and the factory
        /// fallback are redone each time the pane is re-enabled.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            _pager = controlObj as ISelectableContainer;
            if (_pager != null)
                _pager.AddListener(on_pager_changed);

            // When no layout is assigned, the GridLayoutCore on this same object is used.
            if (!_layout)
                _layout = GetComponent<GridLayoutCore>();
            
            ensure_factory();
        }

        /// <summary>
        /// Installs the fallback only when no factory is set, so a factory set before enable is
        /// kept; afterwards Draw no longer returns early for a missing factory.
        /// </summary>
        private void ensure_factory()
        {
            if (_factory == null )
            {
                _demoFactory.pane = this;
                _factory = _demoFactory;
            }
        }

        #endregion

        #region implement IDataList, only for code, not for lua

        [BlackList]
        public void SetList(IList<object> value)
        {
            // A null list is handled as an empty one.
            value ??= ZeroBuffer<object>.Buffer;
            
            SetDataList(value);
        
            // With data, the selection is redrawn and the change event raised only when
            // ResetSelection reports a change; an empty list always clears the selection and
            // raises the event, even when nothing was selected.
            if (dataProvider.Count > 0)
            {
                if(selection != null && selection.ResetSelection(dataProvider))
                {
                    Invalidate(InvalidateType.Select);
                    InvokeSelectionChangeEvent();
                }
            }
            else
            {
                ClearSelection();
                Invalidate(InvalidateType.Select);
                InvokeSelectionChangeEvent();
            
            }
            
            _layout.SetDirty();
            
            //当数据改变时, 清空renderHash
            clear_item_list();
        
            // Flagging Data makes the next Draw recompute the content size, render the visible
            // items and then redo the scroll pass.
            Invalidate(InvalidateType.Data);
        }

        /// <summary>
        /// The Lua table is cast to object[]; a null table becomes an empty list.
        /// </summary>
        public void SetList(LuaTable value)
        {
            if (value)
                SetList(value.Cast<object[]>());
            else
                SetList((IList<object>)null);
        }

        #endregion

        #region Implement CoreB

        protected override void Draw()
        {
            // Nothing is drawn until both a layout and a factory exist.
            if (!_layout || _factory==null) return;
            
            // A style change cascades: it also forces size, selection, data and render work, and
            // it marks the layout dirty.
            if (IsInvalidate(InvalidateType.Style))
            {
                DrawStyle();
                Invalidate(InvalidateType.Size, false);
                Invalidate(InvalidateType.Select, false);
                Invalidate(InvalidateType.Data, false);
                Invalidate(InvalidateType.Render,false);
                _layout.SetDirty();
            }

            if (IsInvalidate(InvalidateType.Size))
            {
                DrawLayout();
                Invalidate(InvalidateType.Scroll,false);
                Invalidate(InvalidateType.Data, false);
                Invalidate(InvalidateType.Render,false);
            }

            // The content size is recomputed before rendering, so item visibility is tested
            // against the new size.
            if (IsInvalidate(InvalidateType.Data))
            {
                update_content_size();
                render_data_list();
                Invalidate(InvalidateType.Scroll,false);
                Invalidate(InvalidateType.Render,false);
            }

            // Selection redraw flags no later stage.
            if (IsInvalidate(InvalidateType.Select))
            {
                UpdateSelection();
            }
            
            // Set by ScrollToIndex; it is applied before the Scroll stage so the scroll pass uses
            // the new position.
            if (IsInvalidate(InvalidateType.ScrollPreset))
            {
                DrawScrollPreset();
                Invalidate(InvalidateType.Scroll, false);
                Invalidate(InvalidateType.Render, false);
            }

            if (IsInvalidate(InvalidateType.Scroll))
            {
                draw_scroll();
                Invalidate(InvalidateType.Render,false);
            }

            if (IsInvalidate(InvalidateType.Render))
            {
                OnRender?.Invoke();
            }
        }

        /// <summary>
        /// Visible items are created or redrawn. Invisible items that already have a view are only
        /// repositioned here; detaching them is left to draw_scroll, which always follows a Data
        /// pass.
        /// </summary>
        private void render_data_list()
        {
            var hasViewport = CalcViewportRect(out var viewport);
            for (int i = 0, l = dataProvider.Count; i < l; i++)
            {
                var d = dataProvider[i];

                if (_layout.CalcItemVisible(d, i, viewport, hasViewport))
                    render_item(d, i);
                else
                {
                    if (renderHash.TryGetValue(d, out var view))
                    {
                        _layout.Position(view);
                    }
                }
            }
        }

        //update _contentSize
        private void update_content_size()
        {
            // The layout computes the content size from the viewport, if there is one. The result
            // sizes the content rect, and the clip rect re-runs its layout so its scroll range
            // matches.
            var hasViewport = CalcViewportRect(out var viewport);
            _layout.CalcContentSize(viewport, hasViewport, ref _contentSize);
            
                content.sizeDelta = _contentSize;
        
            if (clipRect)
            {
                clipRect.SetLayoutHorizontal();
                clipRect.SetLayoutVertical();
            }
        }

        //1. hide non-appears, 2 reposition visible, 3 render dirty
        private void draw_scroll()
        {
            // Pooled list, released when the using scope ends.
            using var scope = new RecycleListVO<ISelectableItem>();
            var sortList = scope.list;
            
            var hasViewport = CalcViewportRect(out var viewport);
          
            // Views are collected for depth sorting only when the layout is depth sensitive.
            bool depthSensitive = _layout.depthSensitive;
            
            // Start value that stays in place when no item is visible.
            int firstIndex = 10000000;
            int renderCount = 0;
            for (int i = 0, l = dataProvider.Count; i < l; i++)
            {
                var d = dataProvider[i];

                if (_layout.CalcItemVisible(d, i, viewport , hasViewport))
                {
                    var view = render_item(d, i);

                    if (depthSensitive)
                        sortList.Add(view);

                    if (i < firstIndex)
                        firstIndex = i;
                    
                    renderCount++;
                }
                else
                {
                    if (renderHash.TryGetValue(d, out var view))
                    {
                        // Invisible views are detached without being destroyed and marked dirty,
                        // so render_item re-parents and repositions them when they scroll back
                        // into view.
                        view.RemoveFromParent(false);  
                        view.MarkDirty();
                    }
                }
            }
            
            if (_layout.depthSensitive)
                _layout.UpdateDepth(sortList);
            
            //for init
            onScroll?.Invoke(firstIndex, renderCount);
        }

        /// <summary>
        /// Three paths. Data without a view gets a new view, which is placed and drawn. A dirty
        /// existing view gets its index, grid cell, selectable and selected state refreshed, and is
        /// re-parented, positioned and drawn. A clean view is left alone unless the layout forces
        /// repositioning.
        /// </summary>
        private ISelectableItem render_item(object data, int index)
        {
            if (!renderHash.TryGetValue(data, out var view))
            {
                view = create_and_render_item(data);
                view.DrawNow();
            }
            else if (view.isDirty)
            {
                view.index = index;
                _layout.CalcColumnRow(view, index);
                    
                view.selectable = selectable || allowMultipleSelecton;
                view.selected = selection.IsSelected(data);
                view.AddToParent(content);
                _layout.Position(view);
                
                view.DrawNow();
            }

            if (_layout.forceReposition)
                _layout.Position(view);
            
            return view;
        }

        /// <summary>
        /// Builds the view through CreateItem, which also registers it in renderHash, then applies
        /// the selection state, parents it to content and positions it.
        /// </summary>
        private ISelectableItem create_and_render_item(object data)
        {
            var view = CreateItem(data);
            view.layerPolicy = _layout.layerPolicy;
            view.selected = selection.IsSelected(data);
            
            view.AddToParent(content);
            
            _layout.Position(view);
            return view;
        }

        /// <summary>
        /// Builds a view with the factory and sets its index, grid cell, data and selectable flag.
        /// It subscribes the click handler and registers the view under its data object. It throws
        /// when no factory is set or the factory returns null.
        /// </summary>
        protected override ISelectableItem CreateItem(object data)
        {
            var index = GetDataIndex(data);
            
            ISelectableItem view = null;
            if(_factory != null)
            {
              view = _factory.CreateInstance(data, index);
              view.layerPolicy = _layout.layerPolicy;
            }

            if (view == null)
                throw new UnityException($" no Type or Factory  found to create the item");

            view.index = index;
            _layout.CalcColumnRow(view,index);
            
            view.data = data;
            view.selectable = selectable || allowMultipleSelecton;
            
            //register interactive event to delegate event
            view.eventHandler.AddListener(item_interactive_handler);

            renderHash.Add(data, view);
            return view;
        }

        /// <summary>
        /// Only Click actions are handled; other item actions are ignored.
        /// </summary>
        private void item_interactive_handler(ListEvent evt)
        {
            if (evt.action == ListEventType.Click)
                on_item_click(evt);
        }

        /// <summary>
        /// The selection is updated only for items that have data while a selection exists; the
        /// click is forwarded in every case.
        /// </summary>
        private void on_item_click(ListEvent evt)
        {
            var item = evt.item;
            
            if (item.data != null && selection != null)
            {
                //如果被处理, 则同步数据到Pane， 重画， 触发事件
                if(selection.OnItemClick(item))
                {
                    Invalidate(InvalidateType.Select);
                    InvokeSelectionChangeEvent();
                }
            }

            invoke_clickevent(evt);
            
        }
        
        /// <summary>
        /// Raises this pane's item event, then finds the nearest IDataPane above the parent
        /// transform and calls its InvokeListEvent, which runs invoke_clickevent on that pane.
        /// Clicks therefore bubble up through nested panes. The search starts at the parent so this
        /// pane does not find itself.
        /// </summary>
        private void invoke_clickevent(ListEvent evt)
        {
            if(_itemEvent != null)
                _itemEvent.Invoke(name,evt);
            
            //必须在pane上写实现, 子pane不能(不应该)单独写这个
            var trans = transform.parent;
            if (trans)
            {
                var p = trans.GetComponentInParent<IDataPane>();

                p?.InvokeListEvent(evt);
            }
            
        }


        #endregion

        #region implement IDataPane 

        /// <summary>
        /// Fades out by default.
        /// </summary>
        public void FadeList(LuaFunction call)
        {
            do_fadeout(CellFade_Dll.CellInOut.Out,call);
        }

        /// <summary>
        /// inOut is cast directly to CellFade_Dll.CellInOut.
        /// </summary>
        public void FadeList(int inOut, LuaFunction call)
        {
            do_fadeout((CellFade_Dll.CellInOut)inOut,call);
        }

        /// <summary>
        /// Does nothing when this object has no GridFadeBase.
        /// </summary>
        private void do_fadeout(CellFade_Dll.CellInOut inout, LuaFunction call)
        {
            var fader = GetComponent<GridFadeBase>();
            if (fader)
                fader.Fade(this, inout, call.Cast<Action>());
        }

        void IDataPane.SetFactory(IGridFactory val)
        {
            internal_set_factory(val);
        }

        /// <summary>
        /// Assigning the current factory again does nothing, and null restores the fallback. Every
        /// existing view is removed with true and renderHash is emptied, so the next Data pass
        /// rebuilds all items with the new factory.
        /// </summary>
        private void internal_set_factory(IGridFactory val)
        {
            if (Equals(val,_factory)) 
                return;
            
            _factory = val ?? _demoFactory;
            _factory.pane = this;

            foreach (var p in renderHash)
            {
                p.Value.RemoveFromParent(true);
            }
            renderHash.Clear();

            Invalidate(InvalidateType.Data);
        }

        void IDataPane.InvokeListEvent(ListEvent evt)
        {
            invoke_clickevent(evt);
        }

        /// <summary>
        /// Returns the skins followed by prefab as a new array; ToArray copies the list before the
        /// pooled list is released.
        /// </summary>
        public GameObject[] GetInstantiatePrefabs()
        {
            using var scope = new RecycleListVO<GameObject>();
            var list = scope.list;
            
            list.AddRange(_skinList);
            list.Add(prefab);
            
            return list.ToArray();
        }

        #endregion

        #region Lua Wrap api  同步dataProvider到renderHash         

        /// <summary>
        /// Takes a snapshot of the keys because entries are removed during the loop. Views whose
        /// data is no longer listed are unsubscribed, removed and dropped. The rest get their new
        /// index and grid cell and are marked dirty. Example: changing [a,b,c] to [c,a] drops b,
        /// moves c from 2 to 0 and a from 0 to 1.
        /// </summary>
        private void clear_item_list()
        {
            var keys = renderHash.Keys.ToArray();
            for (int i = 0, l = keys.Length; i < l; i++)
            {
                var d = keys[i];
                var v = renderHash[d];
                var idx = GetDataIndex(d);
                if (idx == -1)
                {
                    v.eventHandler.RemoveListener(item_interactive_handler);
                    v.RemoveFromParent(true);
                    renderHash.Remove(d);
                }
                else
                {
                    v.index = idx;
                    _layout.CalcColumnRow(v,idx);
                    v.MarkDirty();
                }
            }                                 
        }

        /// <summary>
        /// Also clears the item event listeners.
        /// </summary>
        public override void RemoveAllListeners()
        {
            base.RemoveAllListeners();
            _itemEvent.RemoveAllListeners();
        }
        
        //Code Use
        public void AddListener(Action<string,ListEvent> action)
        {
            _itemEvent.AddListener(action);
        }

        public void RemoveListener(Action<string, ListEvent> action)
        {
            _itemEvent.RemoveListener(action);
        }
        
        //Lua Use
        public override void AddListener(LuaFunction call)
           => _itemEvent.AddListener(call.Cast<Action<string,ListEvent>>());

        public override void RemoveListener(LuaFunction call)
           => _itemEvent.RemoveListener(call.Cast<Action<string,ListEvent>>());

        //for Pager
        protected override void OnScrollChanged(Vector2 scroll)
        {
            base.OnScrollChanged(scroll);

            if (_pager != null)
            {
                int old = _pager.selectedIndex;
                int value = 0;
                if (clipRect.horizontal)
                {
                    value = (int) (_pager.length * (scrollPosition.x - 0.001));
                }

                if (clipRect.vertical)
                {
                    value = (int) (_pager.length * (scrollPosition.y - 0.001));
                }

                if (value >= 0 && value < _pager.length && old != value)
                {
                    _pager.selectedIndex = value;
                }
            }
        }

        /// <summary>
        /// Turns the page back into a position, index / (length - 1); for example page 2 of 5 gives
        /// 0.5. Zero or one page is ignored.
        /// </summary>
        private void on_pager_changed(string n)
        {
            if (_pager == null || _pager.length <= 1) return;
         
            float value = _pager.selectedIndex / (float)(_pager.length - 1);
                
            
            if (clipRect)
            {
                Vector2 scrollPos = new Vector2();

                if (clipRect.horizontal)
                {
                    clipRect.horizontalNormalizedPosition = scrollPos.x = value;
                }

                if (clipRect.vertical)
                {
                    clipRect.verticalNormalizedPosition = scrollPos.y = value;
                }
                
                // Calls the base method, not this class's override, so moving the scroll here does
                // not set the pager index again.
                base.OnScrollChanged(scrollPos);
            }
        }
        
        
        /// <summary>
        /// Data that is not in the list gives -1, which ScrollToIndex ignores.
        /// </summary>
        public void ScrollTo(object data)
        {
            var index = dataProvider.GetDataIndex(data);
            
            ScrollToIndex(index);
            
        }
        
        /// <summary>
        /// Recomputes the content size, then divides the item position by the scrollable extent.
        /// For example, content 1000 with viewport 400 and item y 300 gives 300/600 = 0.5. When the
        /// content fits the viewport, the axis gets 0. ScrollPreset is then flagged so Draw applies
        /// the new position.
        /// </summary>
        public void ScrollToIndex(int index)
        {
            if (index >= 0 && index < dataProvider.Count && clipRect)
            {
                var hasViewport = CalcViewportRect(out var viewport);
                _layout.CalcContentSize(viewport,hasViewport , ref _contentSize);

                var rect = _layout.CalcItemPos(index);
                
                Vector2 scrollPos = new Vector2();

                if (clipRect.horizontal)
                {
                    var extentX = _contentSize.x - viewport.width;
                    scrollPos.x = extentX > 0 ? rect.x / extentX : 0f;
                }

                if (clipRect.vertical)
                {
                    var extentY = _contentSize.y - viewport.height;
                    scrollPos.y = extentY > 0 ? rect.y / extentY : 0f;
                }

                base.OnScrollChanged(scrollPos);
                Invalidate(InvalidateType.ScrollPreset);
            }
        }
        
        // IValueField
        void IValueField<object>.SetValue(object val)
        {
            // The value field reads and writes the selected data.
            selectedData = val;
        }

        object IValueField<object>.GetValue()
        {
            return selectedData;
        }
        
        #endregion
        
        #region override MonoBehaviour
       
        protected override void OnDisable()
        {
            
            // Unsubscribes from the pager before the base teardown; OnEnable binds it again.
            if (_pager != null)
            {
                _pager.RemoveListener(on_pager_changed);
                _pager = null;
            }

            base.OnDisable();
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            // The factory is disposed only on destroy, after the base teardown, and the item event
            // and scroll callback are cleared with it.
            if (_factory != null)
            {
                _factory.Dispose();
                _factory = null;
            }
            
            _itemEvent.RemoveAllListeners();
            onScroll = null;
        }
        
        #endregion

    }
}
