/*
 * Adapts a Lua table of list-item callbacks to the IItemAction interface used by selectable item
 * views. Each callback receives the table itself first, then the item, its data and usually its
 * index, column and row. A missing callback makes the call a no-op or returns a default. The
 * table-only constructor looks up callbacks by name and owns the table, disposing it in Dispose,
 * while the explicit constructor only borrows it.
 */
using System;
using pure.ui;
using pure.utils.debug;
using XLua;

namespace game.ui
{
    public class LuaItemAction : IItemAction
    {
        void IItemAction.Draw(ISelectableItem item, object data)
        {
            if (_on_draw)
            {
                _on_draw.Action(_lua,item,data,item.index,item.column,item.row);
            }
        }

        void IItemAction.OnClick(ISelectableItem item, object data)
        {
            if (_on_click)
            {
                _on_click.Action(_lua,item,data,item.index,item.column,item.row);
            }
         
        }

        bool IItemAction.IsSizeDirty(ISelectableItem item, object data)
        {
            // Without a sizeDirty function the size is never reported dirty.
            return _get_is_dirty != null && _get_is_dirty.Func<LuaTable,ISelectableItem,object,int,bool>(_lua,item,data,item.index);
        }

        void IItemAction.OnClosureClick(ISelectableItem item, object data, object call)
        {
            if (call is LuaFunction f)
            {
                f.Action(_lua,item,data,item.index,item.column,item.row);
            }
        }
        
        void IItemAction.OnInit(ISelectableItem item, object data)
        {
            _on_init?.Action(_lua,item,data,item.index,item.column,item.row);
        }

        void IItemAction.OnRemove(ISelectableItem item, object data)
        {
            _on_remove?.Action(_lua,item,data,item.index,item.column,item.row);
        }

        
        bool IItemAction.OnSelectChanged(ISelectableItem item, object data)
        {
            // The return value tells the caller whether Lua handled the change; only the selected
            // flag is passed, not the index or position.
            if (_on_select_change)
            {
                _on_select_change.Action(_lua,item,data,item.selected);
                return true;
            }

            return false;
        }

        string IItemAction.GetFadeControl(ISelectableItem item, object data, CellFade_Dll.CellInOut inout)
        {
            // The in/out enum reaches Lua as its integer value; with no function the result is an
            // empty string.
            return _get_fade_control==null?string.Empty: _get_fade_control.Func<LuaTable,object,object,int,int, string>(_lua,item,data,item.index,(int)inout);
        }

        bool IItemAction.IsDropAcceptable(ISelectableItem item, DragData d)
        {
            // After Dispose _lua is null, so every drop is refused.
            if (_lua != null)
            {
                try
                {
                    if (!(d.item is ISelectableItem dr))
                    {
                        return false;
                    }
                    
                    // Both ends must be Lua-driven; the check receives this table, this item and
                    // its data, then the dragged item's table and data.
                    LuaItemAction other = dr.itemAction as LuaItemAction;
                    return other != null && _is_droppable != null &&
                     
                           _is_droppable.Func<LuaTable, object, object, object, object, bool>(_lua, item, item.data, other._lua,dr.data);
                }
                catch (Exception e)
                {
                    // Any exception from the Lua check is logged and counts as a refusal.
                    GlobalLogger.Error(e);
                }
            }

            return false;
        }

        void IItemAction.OnDrop(ISelectableItem item, string n, DragData dropper, DropStatus st)
        {
            LuaFunction drop = _on_drop;
            // The dropper's item and data follow the target's own, and the status enum is passed
            // as an int.
            drop?.Action(_lua,item,item.data,item.index,dropper.item,dropper.data,(int)st);
        }

        void IItemAction.OnDrag(ISelectableItem item, string n, DragData dropper)
        {
            _on_drag?.Action(_lua, item, item.data,item.index, (int)dropper.status);
        }

        private void destory_lua()
        {
            // _lua is cleared before disposing, so a throwing Dispose still leaves no reference;
            // the table is disposed only when this instance was built from it by name.
            var t = _lua;
            _lua = null;
            if (t != null && _disposable)
            {
                try
                {
                    t.Dispose(); 
                }
                catch (Exception e)
                {
                    GlobalLogger.Error(e);
                }  
            }
        }

        public void Dispose()
        {
            try
            {
                destory_lua();
            }
            catch (Exception e)
            {
                GlobalLogger.Error(e);
            }
            finally
            {
                // Handlers are released even when disposing the table failed.
                _on_init = null;
                _on_draw = null;
                _on_remove = null;
                _on_drag = null;
                _on_click = null;
                _on_select_change = null;
                _on_drag = null;
                _on_drop = null;
                _is_droppable = null;
                _get_fade_control = null;
            }
        }

        public LuaItemAction(LuaTable l)
        {
            _lua = l;
            // A key missing from the table leaves its field null.
            l.TryGet("draw",out _on_draw);
            l.TryGet("onRemove",out _on_remove);
            l.TryGet("onInit",out _on_init);
            l.TryGet("onClick",out _on_click);
            l.TryGet("onSelectChange",out _on_select_change);
            l.TryGet("onDrag",out _on_drag);
            l.TryGet("onDrop",out _on_drop);
            l.TryGet("dropable",out _is_droppable);
            l.TryGet("getFadeControl",out _get_fade_control);
            l.TryGet("sizeDirty",out _get_is_dirty);
            // This instance owns the table and disposes it in Dispose.
            _disposable = true;
        }
        
        public LuaItemAction(LuaTable l,LuaFunction on_init,LuaFunction on_draw,LuaFunction on_click,LuaFunction on_select,LuaFunction on_drag,
            LuaFunction on_drop, LuaFunction droppable,LuaFunction on_remove,LuaFunction get_fade_control,LuaFunction size_dirty)
        {
            _lua = l;
            _on_init = on_init;
            _on_draw = on_draw;
            _on_click = on_click;
            _on_select_change = on_select;
            _on_drag = on_drag;
            _on_drop = on_drop;
            this._is_droppable = droppable;
            this._on_remove = on_remove;
            this._get_fade_control = get_fade_control;
            _get_is_dirty = size_dirty;
            // The caller keeps ownership of the table; Dispose only drops the reference.
            _disposable = false;
        }
        
        private readonly bool _disposable;
        
        private LuaFunction _on_draw;
        private LuaFunction _on_remove;
        private LuaFunction _on_init;
        private LuaFunction _on_click;
        private LuaFunction _on_select_change;
        private LuaFunction _on_drag;
        private LuaFunction _on_drop;
        private LuaFunction _is_droppable;
        private LuaFunction _get_fade_control;
        private LuaFunction _get_is_dirty;
        private LuaTable _lua;
    }
}
