/*
 * Adapts a Lua table into a grid item factory. The constructor caches named functions from the
 * table, and CreateInstance builds each item's skin from the pane and attaches a LuaItemAction. If
 * the table defines createItem, that function builds a separate table for each item. Otherwise the
 * event callbacks are read once and shared by every item. Setting pane decides whether items take
 * the fixed-render path, and Dispose releases the cached functions.
 */
using pure;
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using XLua;
using LuaTable = XLua.LuaTable;
using pure.utils.memory;
using pure.utils.debug;

namespace game.ui
{
    public class GridFactory_Lua : IGridFactory
    {
        IDataPane _pane;
        public IDataPane pane
        {
            get { return _pane; }
            set
            {
                if (_pane != value)
                {
                    _pane = value;

                    var reg = _pane as Component;
                    // The fixed-render path is enabled only when the pane is a Component with a
                    // GridLayoutFixRenderer_Dll attached, so a pane that is not a Component yields
                    // false. It is recomputed only when a different pane is assigned.
                    _fixRender = reg != null && reg.GetComponent<GridLayoutFixRenderer_Dll>();
                }
            }
        }

        bool _fixRender;
        readonly LuaFunction _on_draw;
        readonly LuaFunction _on_remove;
        readonly LuaFunction _on_init;
        readonly LuaFunction _on_click;
        readonly LuaFunction _on_select_change;
        readonly LuaFunction _on_drag;
        readonly LuaFunction _on_drop;
        readonly LuaFunction _is_droppable;
        readonly LuaFunction _pick_skin;
        readonly LuaFunction _create_item;
        readonly LuaFunction _pick_prefab;
        readonly LuaFunction _get_fade_control;
        readonly LuaFunction _get_is_dirty;
        readonly LuaTable _lua;
        /// <summary>
        /// Set once in the constructor: true exactly when the table defines createItem.
        /// </summary>
        readonly bool _instantiate;

        public static bool operator ==(GridFactory_Lua lhs, GridFactory_Lua rhs)
        {
            // Two factories are equal when they wrap the same Lua table; a null operand equals
            // only another null.
            if ((object)lhs == null || (object)rhs == null)
                return (object)lhs == (object)rhs;
            // Equality depends only on the wrapped Lua table, not on the cached functions or the
            // pane.
            return lhs._lua == rhs._lua;
        }

        public static bool operator !=(GridFactory_Lua lhs, GridFactory_Lua rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object o)
        {
            // Requires the exact same runtime type, so a subclass instance never equals a base
            // instance even with the same table.
            if (o != null && GetType() == o.GetType())
            {
                var _rhs = o as GridFactory_Lua;
                return (object)_rhs != null && _rhs._lua == _lua;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return _lua != null ? _lua.GetHashCode() : -1;
        }

        internal GridFactory_Lua(LuaTable f)
        {
            _lua = f;
            _lua.TryGet("createItem", out _create_item);
            _lua.TryGet("pickPrefab", out _pick_prefab);
            _lua.TryGet("pickSkin", out _pick_skin);

            _instantiate = _create_item != null;
            // When createItem exists, the event callbacks stay null because each item receives its
            // own table from createItem instead.
            if (!_instantiate)
            {
                _lua.TryGet("onInit", out _on_init);
                _lua.TryGet("draw", out _on_draw);
                _lua.TryGet("onRemove", out _on_remove);
                _lua.TryGet("onClick", out _on_click);
                _lua.TryGet("onSelectChange", out _on_select_change);
                _lua.TryGet("onDrag", out _on_drag);
                _lua.TryGet("onDrop", out _on_drop);
                _lua.TryGet("dropable", out _is_droppable);
                _lua.TryGet("getFadeControl", out _get_fade_control);
                _lua.TryGet("sizeDirty", out _get_is_dirty);
            }
        }

        static void destroy_luafucntion(LuaFunction a)
        {
            // Uses LuaFunction's bool conversion to skip functions the table did not define.
            if (a)
                a.Dispose();
        }

        public void Dispose()
        {
            destroy_luafucntion(_create_item);
            destroy_luafucntion(_pick_prefab);
            destroy_luafucntion(_pick_skin);
            destroy_luafucntion(_on_init);
            destroy_luafucntion(_on_draw);
            destroy_luafucntion(_on_remove);
            destroy_luafucntion(_on_click);
            destroy_luafucntion(_on_select_change);
            destroy_luafucntion(_on_drag);
            destroy_luafucntion(_on_drop);
            destroy_luafucntion(_is_droppable);
            destroy_luafucntion(_get_fade_control);
            destroy_luafucntion(_get_is_dirty);
        }

        ISelectableItem IGridFactory.CreateInstance(object data, int index)
        {
            if (_lua == null)
            {
                GlobalLogger.Log("lua file lost");
                return CreateDemoCell();
            }

            var table = _lua;
            // createItem is called as (pane, data, index), and its returned table replaces the
            // factory's own table for this item only.
            if (_create_item)
                table = _create_item.Func<object, object, int, LuaTable>(pane, data, index);

            ISelectableItem it;
            if (_fixRender)
            {
                // The fixed-render path takes the pane's skin at the item index directly and never
                // consults pickPrefab or pickSkin.
                it = new FixSelecableItem(_pane.GetSkinAt(index));
            }
            else
            {

                GameObject skin = null;
                if (!select_skin(data, index, out skin))
                {
                    GlobalLogger.Error($"{this} prefab list is empty");
                    // CreateDemoCell throws, so an empty skin list ends in an exception after the
                    // error is logged.
                    return CreateDemoCell();
                }
                it = new SelectableItem();
                it.SetPrefab(skin);
            }
            // Per-item tables carry their own callbacks, while the shared path passes the cached
            // functions in a fixed argument order.
            it.itemAction = _instantiate ? new LuaItemAction(table) : new LuaItemAction(table, _on_init, _on_draw, _on_click, _on_select_change, _on_drag, _on_drop, _is_droppable, _on_remove, _get_fade_control, _get_is_dirty);
            return it;
        }

        /// <summary>
        /// Tries pickPrefab first, then pickSkin, and falls back to skin 0 when neither yields a
        /// skin. For example, if pickPrefab returns 3 and the pane has no skin at 3, an error is
        /// logged and skin 0 is used. The result is whether skin 0 exists.
        /// </summary>
        bool select_skin(object data, int index, out GameObject go)
        {
            if (_pick_prefab != null)
            {
                var c = _pick_prefab.Func<object, object, int, int>(_pane, data, index);
                go = pane.GetSkinAt(c);
                if (go)
                    return true;

                var render = ((Component)pane).transform;
                GlobalLogger.Error($"[{render.GetFullPath()}] pane {this} not find skin at {c}");
            }
            else if (_pick_skin != null)
            {
                var str = _pick_skin.Func<object, object, int, string>(_pane, data, index);
                // An empty or null name, or a name with no matching skin, falls through silently
                // to skin 0 without logging.
                if (!string.IsNullOrEmpty(str))
                {
                    go = _pane.GetSkinAt(str);
                    if (go)
                        return true;
                }
            }

            go = _pane.GetSkinAt(0);
            return go;
        }

        static ISelectableItem CreateDemoCell()
        {
            // Always throws, so both fallback paths in CreateInstance end in an exception rather
            // than returning a placeholder item.
            throw new Exception("Not Supported");
        }
    }
}
