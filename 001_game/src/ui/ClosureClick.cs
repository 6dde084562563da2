/*
 * Binds Lua functions to clickable children of a selectable item, keyed by child path. Set finds
 * the child, adds its click listener once per path and stores the function; a later call on the
 * same path replaces the function or, with a null one, removes the binding. A click is matched to
 * a binding by the clicked element's name and forwarded with the item and its data.
 * ClosureClickType<T> does the same for clickables that pass a value, calling the function
 * directly. Dispose or the finalizer detaches all listeners and frees the list, after which clicks
 * are ignored.
 */
using pure.ui;
using System.Collections.Generic;
using UnityEngine;
using XLua;
using pure.utils.debug;
using pure.utils;
using pure.utils.memory;
using pure.utils.events;

namespace game.ui {
    internal class ClosureClick : System.IDisposable {
        class closure {
            internal readonly string path;
            internal readonly string name;
            internal readonly IUIClickable behavior;

            internal LuaFunction call;

            /// <summary>
            /// The name is cached from the component at bind time and is what on_click matches.
            /// </summary>
            internal closure(string n, IUIClickable c, LuaFunction func)
            {
                path = n;
                behavior = c;
                call = func;
                name = ((Component)c).name;
            }
        }

        readonly ISelectableItem _item;

        RecycleList<closure> _list = new RecycleList<closure>();

        internal ClosureClick(ISelectableItem item)
        {
            _item = item;
        }

        /// <summary>
        /// Null, empty and "self" all map to the empty path. If the path has no IUIClickable, an
        /// error is logged and nothing changes.
        /// </summary>
        internal void Set(string path, object arg)
        {
            if (string.IsNullOrEmpty(path)) {
                path = string.Empty;
            }
            if (path == "self") {
                path = string.Empty;
            }
            var t = ((UIRendererBase)_item).FindChild(path);
            var ck = t ? t.GetComponent<IUIClickable>() : null;
            if (ck == null) {
                GlobalLogger.Error($"{_item} has no clickable element {path}");
                return;
            }

            // Any argument that is not a LuaFunction counts as null here.
            var func = arg as LuaFunction;
            // A path that is already bound gets its function replaced. A null function unbinds it
            // and detaches its click listener.
            for (int i = 0; i < _list.Count; i++) {
                closure c = _list[i];
                if (c.path == path) {
                    if (func == null) {
                        c.behavior?.RemoveListener(on_click);
                        _list.RemoveAt(i);
                    } else {
                        c.call = func;
                    }
                    return;
                }
            }

            // Only a new path reaches here. Its listener is added once and only removed on
            // unbind or dispose.
            ck.AddListener(on_click);

            // A new path whose argument is not a function is still bound, with a null call.
            _list.Add(new closure(path, ck, func));
        }

        /// <summary>
        /// Matches on component name, so when two bound elements share a name the first binding
        /// wins. The bindings are copied to a pooled list first so a handler that calls Set during
        /// the click does not disturb the loop.
        /// </summary>
        private void on_click(string n)
        {
            if (_list == null) {
                return;
            }
            using (RecycleListVO<closure> cc = default) {
                var l = cc.list;
                l.AddRange(_list);
                for (int i = 0; i < l.Count; i++) {
                    closure c = l[i];
                    if (c.name == n) {
                        // The item's action handler receives the item, its data and the bound
                        // function.
                        _item.itemAction.OnClosureClick(_item, _item.data, c.call);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Runs once: after _list is cleared, later calls do nothing.
        /// </summary>
        private void do_dispose()
        {
            if (_list != null) {
                for (int i = 0; i < _list.Count; i++) {
                    _list[i].behavior?.RemoveListener(on_click);
                }

                _list.Dispose();
                _list = null;
            }
        }

        public void Dispose()
        {
            do_dispose();
            // After an explicit dispose the finalizer is skipped.
            System.GC.SuppressFinalize(this);
        }

        ~ClosureClick()
        {
            do_dispose();
        }
    }

    internal class ClosureClickType<T> : System.IDisposable {
        class closure {
            internal readonly string path;
            internal readonly string name;
            internal readonly IUIClickable<T> behavior;

            internal LuaFunction call;

            internal closure(string n, IUIClickable<T> c, LuaFunction func)
            {
                path = n;
                behavior = c;
                call = func;
                name = ((Component)c).name;
            }
        }

        readonly ISelectableItem _item;
        RecycleList<closure> _list = new RecycleList<closure>();

        internal ClosureClickType(ISelectableItem item)
        {
            _item = item;
        }

        /// <summary>
        /// Same path rules as ClosureClick.Set, but the child must offer IUIClickable&lt;T&gt;.
        /// </summary>
        internal void Set(string path, object arg)
        {
            if (string.IsNullOrEmpty(path)) {
                path = string.Empty;
            }
            if (path == "self") {
                path = string.Empty;
            }
            var t = ((UIRendererBase)_item).FindChild(path);
            var ck = t ? t.GetComponent<IUIClickable<T>>() : null;
            if (ck == null) {
                GlobalLogger.Error($"{_item} has no clickable element {path}");
                return;
            }

            var func = arg as LuaFunction;
            for (int i = 0; i < _list.Count; i++) {
                closure c = _list[i];
                if (c.path == path) {
                    if (func == null) {
                        c.behavior?.RemoveListener(on_click);
                        _list.RemoveAt(i);
                    } else {
                        c.call = func;
                    }
                    return;
                }
            }

            ck.AddListener(on_click);

            _list.Add(new closure(path, ck, func));
        }

        /// <summary>
        /// The clicked value is passed on; a binding with a null call is matched but does nothing.
        /// </summary>
        private void on_click(string n, T v)
        {
            if (_list == null) {
                return;
            }
            using (RecycleListVO<closure> cc = default) {
                var l = cc.list;
                l.AddRange(_list);
                for (int i = 0; i < l.Count; i++) {
                    closure c = l[i];
                    if (c.name == n) {
                        // The function is called with the item, its data, itself and the clicked
                        // value.
                        c.call?.Action<ISelectableItem, object, LuaFunction, T>(_item, _item.data, c.call, v);
                        return;
                    }
                }
            }
        }

        private void do_dispose()
        {
            if (_list != null) {
                for (int i = 0; i < _list.Count; i++) {
                    _list[i].behavior?.RemoveListener(on_click);
                }

                _list.Dispose();
                _list = null;
            }
        }

        public void Dispose()
        {
            do_dispose();
            System.GC.SuppressFinalize(this);
        }

        ~ClosureClickType()
        {
            do_dispose();
        }
    }
}
