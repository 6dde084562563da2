/*
 * Base for scrollable panes that show a list of data objects. Each object is mapped to an
 * ISelectableItem made by the subclass and cached in renderHash by data. The selection state sits
 * in a DataSelection whose flags mirror the serialized fields at OnEnable and whenever a setter
 * changes them. Changes to data or selection invalidate the pane for redraw. Listeners get the
 * pane's name when a subclass raises the change event.
 */
using System;
using System.Collections.Generic;
using pure.ui;
using pure.utils.events;
using pure.utils.task;
using UnityEngine;
using XLua;

namespace game.ui
{
    public abstract class BaseDataPane : BaseScrollPane, pure.ui.IUIChangable, IEventDispatcher<string>, IEventInvoker, ILuaEvent
    {
        [SerializeField]
        private bool _selectable = true;

        [SerializeField] private bool _allowMultipleSelection;
        
        private readonly DataSelection _selection = new DataSelection();

        [NonSerialized]
        protected Dictionary<object, ISelectableItem> renderHash = new Dictionary<object, ISelectableItem>();

        private DataProvider _dataProvider = new DataProvider();

        [NonSerialized] private SimpleEvent<string> _changeEvent = new SimpleEvent<string>();
        
        
        
        /// <summary>
        /// A change is pushed into the selection object and its status is refreshed with this pane.
        /// </summary>
        public bool selectable {
            get { return _selectable; }
            set {
                if (_selectable != value) {
                    _selectable = value;
                    _selection.selectable  = value;
                    _selection.UpdateStatus(this);
                }
            }
        }

        public bool allowMultipleSelecton
        {
            get { return _allowMultipleSelection; }
            set {
                if (_allowMultipleSelection != value) {
                    _allowMultipleSelection = value;
                    _selection.allowMultipleSelection = value;
                    _selection.UpdateStatus(this);
                }
            }
        }
        
        protected DataSelection selection { get { return _selection; } }
        
        protected pure.ui.DataProvider dataProvider { get { return _dataProvider; } }

        public int length { get { return dataProvider.Count; } }

        /// <summary>
        /// Returns -1 when there is no selection object. Setting it marks the data invalid so items
        /// redraw.
        /// </summary>
        public int selectedIndex {
            get { return _selection == null ? -1 : _selection.GetSelectionIndex(dataProvider); }
            set {
                if (_selection != null) {
                    _selection.SetSelectionIndex(dataProvider, value);
                    Invalidate(InvalidateType.Data);
                }
            }
        }

        public object selectedData {
            get { return _selection == null ? null : _selection.selectedData; }
            set {
                // The setter only acts when the value really changes, which avoids needless
                // redraws.
                if (_selection != null && selectedData != value) {
                    _selection.selectedData = value;
                    Invalidate(InvalidateType.Data);
                }
            }
        }

        public object[] selectedDatas { get { return _selection == null ? pure.database.ZeroBuffer<object>.Buffer : _selection.selectedDatas; } }
        


        protected override void Awake()
        {
            base.Awake();
            // Outside play mode an empty pane gets three test entries, so it shows content in the
            // editor.
            if (!Application.isPlaying) {
                if (_dataProvider == null || _dataProvider.Count == 0) {
                    _dataProvider = new DataProvider(
                        new object[] { new DataPaneTestData(), new DataPaneTestData(), new DataPaneTestData() });
                }
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            _selection.allowMultipleSelection = _allowMultipleSelection;
            _selection.selectable   = selectable;
            // Status is refreshed with null here, not with the pane as the setters pass.
            _selection.UpdateStatus(null);
        }


        protected void ClearSelection()
        {
            if (_selection != null) _selection.ClearSelection();
        }

        /// <summary>
        /// Both an out-of-range index and the ReferenceNull placeholder give null.
        /// </summary>
        public object GetDataAt(int index)
        {
            var d = GetReferenceDataAt(index);
            if (d is ReferenceNull) return null;
            return d;
        }

        private object GetReferenceDataAt(int index)
        {
            if (dataProvider != null && index >= 0 && index < dataProvider.Count) {
                return dataProvider[index];
            }
            return null;
        }

        public bool IsSelected(object data) { return _selection != null && _selection.IsSelected(data); }

        public bool Contains(object data) { return dataProvider != null && dataProvider.Contains(data); }

        /// <summary>
        /// A cached item is returned when present. On a miss the result of CreateItem is returned,
        /// and DataToItem itself doesn't add it to renderHash.
        /// </summary>
        public virtual ISelectableItem DataToItem(object data)
        {
            ISelectableItem item;
            if (!renderHash.TryGetValue(data, out item)) {
                return CreateItem(data);
            }

            return item;
        }
        
        public virtual ISelectableItem GetItemAt(int index)
        {
            var r = GetReferenceDataAt(index);
            if (r == null) return null;
            return DataToItem(r);
        }
        
        protected abstract ISelectableItem CreateItem(object data);


        /// <summary>
        /// Replaces the whole list and marks Size invalid, so layout is redone.
        /// </summary>
        protected void SetDataList(IList<object> providers)
        {
            dataProvider.SetData(providers);
            Invalidate(InvalidateType.Size);
        }

        protected void UpdateSelection()
        {
            // Nothing is done when neither single nor multiple selection is enabled.
            if (_selection == null || !_selection.allowMultipleSelection && !_selection.selectable) {
                return;
            }

            foreach (ISelectableItem renderer in renderHash.Values) {
                // An item counts as selected only if it is itself selectable and its data is in
                // the selection.
                renderer.selected = renderer.selectable && _selection.IsSelected(renderer.referenceObject);
            }
        }

        /// <summary>
        /// Only items that are rendering right now are returned, copied out of a pooled list.
        /// </summary>
        public ISelectableItem[] GetRenderItems()
        {
            using (var recy = new pure.utils.memory.RecycleListVO<ISelectableItem>()) {
                var list = recy.list;
                foreach (var item in renderHash.Values) {
                    if (item.rendering)
                        list.Add(item);
                }

                return list.ToArray();
            }
        }

        protected int GetDataIndex(object data)
        {
            return _dataProvider.GetDataIndex(data);
        }

        /// <summary>
        /// An exception stops the disposals still pending but is logged. The hash is emptied in
        /// finally in every case.
        /// </summary>
        protected void ClearRenderHash()
        {
            try {
                foreach (var c in renderHash.Values) {
                    c.Dispose();
                }
                
            }
            catch (Exception e) {
                pure.utils.debug.GlobalLogger.Error(e);
            }
            finally {
                renderHash.Clear();
            }
        }

        protected override void DrawLayout()
        {
            base.DrawLayout();
            foreach (var v in renderHash.Values) {
                v.MarkDirty();
            }
        }

        /// <summary>
        /// Dropping every cached item forces them to be created again under the new style.
        /// </summary>
        protected override void DrawStyle()
        {
            ClearRenderHash();
            base.DrawStyle();
        }

        public void AddListener(Action<string> onChanged) { if (null != _changeEvent) _changeEvent.AddListener(onChanged); }


        public void RemoveListener(Action<string> onChanged) { if(null != _changeEvent) _changeEvent.RemoveListener(onChanged); }

        public virtual void RemoveAllListeners()
        {
            if(null != _changeEvent) 
                _changeEvent.RemoveAllListeners();
        }

        protected void InvokeSelectionChangeEvent()
        {
            if(null != _changeEvent)
                _changeEvent.Invoke(this.name);
        }

        public abstract void AddListener(LuaFunction call);
        public abstract void RemoveListener(LuaFunction call);

        protected override void ClearChildren()
        {
            ClearRenderHash();
            base.ClearChildren();
        }

        /// <summary>
        /// After this, _changeEvent is null and the null checks make later listener calls do
        /// nothing.
        /// </summary>
        protected override void OnDestroy()
        {
            if(null != _changeEvent)
                _changeEvent.RemoveAllListeners();
            _changeEvent = null;
            dataProvider.SetData(null);
            base.OnDestroy();
        }
    }
}
