/*
 * Gives UI views a path-based API over the hierarchy under renderRoot, so callers, including Lua
 * through xLua, can address widgets by name. Most accessors resolve a name with FindChild, which
 * prefixes the current group path built by BeginGroup and EndGroup. They then look up a component
 * with internal_getcomponent, which can fall back to children. Typed getters and setters go
 * through IValueField components, the At variants through keyed IValueField<key, value>, and
 * listener methods map an integer event code to an event interface and register a LuaFunction on
 * it. Missing objects or components mostly yield null or default values instead of exceptions.
 */
using pure.ui;
using pure.utils.debug;
using System;
using System.Collections.Generic;
using pure.database;
using pure.lua;
using XLua;
using pure.utils.memory;
using pure.utils.color;
using UnityEngine;

using Index = System.Int32;

using Float = System.Single;

namespace game.ui
{
    public abstract partial class UIRendererBase
    {
        /// <summary>
        /// Stack of group names pushed by BeginGroup and popped by EndGroup, ordered from outer to
        /// inner.
        /// </summary>
        private List<string> _ui_groups = new List<string>();
        /// <summary>
        /// Cached join of _ui_groups with "/", rebuilt on every push and pop so that FindChild does
        /// not join on each lookup; empty when no group is open.
        /// </summary>
        private string _root_prefix = string.Empty;
        /// <summary>
        /// Scratch array shared by every instance because it is static. It only grows, so after a
        /// deep group stack it stays larger than needed, and only the first _ui_groups.Count slots
        /// hold current names.
        /// </summary>
        private static string[] h_group_name;


        /// <summary>
        /// Root that every lookup here is relative to. Unity's bool conversion treats a destroyed
        /// root as missing, which is why methods test it with if (renderRoot) before use.
        /// </summary>
        protected abstract Transform renderRoot { get; }

        public Transform GetTransform() 
        {
            return renderRoot;
        }
        
        /// <summary>
        /// BlackList keeps this generic overload out of the generated Lua bindings. It returns null
        /// instead of throwing when the root is missing or destroyed.
        /// </summary>
        [XLua.BlackList]
        public T GetComponent<T>() where T : UnityEngine.Component
        {
            return renderRoot ? renderRoot.GetComponent<T>() : null;
        }
        
        /// <summary>
        /// Returns null, not an empty array, when there is no root.
        /// </summary>
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return renderRoot ? renderRoot.GetComponentsInChildren<T>() : null;
        }
        
        /// <summary>
        /// Looks up pname directly under renderRoot without the group prefix that FindChild
        /// applies. Inside BeginGroup, this overload and the Type or generic overloads can
        /// therefore resolve the same name to different objects.
        /// </summary>
        public IUIElement GetUI(string pname) 
        {
            if (renderRoot)
            {
                Transform t = renderRoot.Find(pname);
                return t ? t.GetComponent<IUIElement>() : null;
            }
            return null;
        }

        /// <summary>
        /// Goes through FindChild, so the path is group-relative and a miss is logged.
        /// </summary>
        public Component GetUI(string pname, Type type)
        {
            if (renderRoot)
            {
                Transform t = FindChild(pname);
                return t ? t.GetComponent(type) : null;
            }
            return null;
        }
        
        public T GetUI<T>(string name) where T : class
        {
            if (renderRoot)
            {
                Transform t = FindChild(name);
                return t ? t.GetComponent<T>() : null;
            }
            return null;
        }
       
        /// <summary>
        /// Picks the component by an integer code: 1 changable, 2 clickable, 3 dragable, 4
        /// dropable, 5 data list; any other code returns null. Like GetUI(string), it ignores the
        /// group prefix. For code 1 the non-generic IUIChangable is tried before the int and bool
        /// forms, which is the reverse of the order used when adding listeners.
        /// </summary>
        public IUIElement GetUI(string name, int type)
        {
            if (renderRoot)
            {
                Transform t = renderRoot.Find(name);
                if (t == null)
                    return null;
                IUIElement c;
                if (type == 2 && tryget<IUIClickable>(t, out c))
                    return c;
                if (type == 3 && tryget<IUIDragable>(t, out c))
                    return c;
                if (type == 4 && tryget<IUIDropable>(t, out c))
                    return c;
                if (type == 5 && tryget<IDataList>(t, out c))
                    return c;
                if (type == 1)
                {
                    if (tryget<IUIChangable>(t, out c))
                        return c;
                    if (tryget<IUIChangable<int>>(t, out c))
                        return c;
                    if (tryget<IUIChangable<bool>>(t, out c))
                        return c;
                }
            }
            return null;
        }

        /// <summary>
        /// Tests existence without the group prefix and without logging, unlike FindChild.
        /// </summary>
        public bool Contains(string path)
        {
            return renderRoot && renderRoot.Find(path);
        }
       
        /// <summary>
        /// Succeeds only if the T component found on o also implements IUIElement. A T that is not
        /// an element counts as a miss, so the caller moves on to its next candidate.
        /// </summary>
        private static bool tryget<T>(Component o, out IUIElement c)
        {
            T t = o.GetComponent<T>();
            if (t is IUIElement)
            {
                c = t as IUIElement;
                return true;
            }
            c = null;
            return false;
        }

        /// <summary>
        /// Example: groups ["panel", "list"] are copied into h_group_name and the first two slots
        /// are joined to "panel/list". The count passed to Join matters because h_group_name may
        /// still hold names beyond Count from an earlier, deeper stack.
        /// </summary>
        private void rebuild_groups()
        {
            if (_ui_groups.Count == 0)
            {
                _root_prefix = string.Empty;
                return;
            }
            if (h_group_name == null ||
                h_group_name.Length < _ui_groups.Count)
            {
                h_group_name = new string[_ui_groups.Count];
            }
            this._ui_groups.CopyTo(h_group_name);
            this._root_prefix = string.Join("/", h_group_name, 0, _ui_groups.Count);
        }
        
        /// <summary>
        /// Every BeginGroup needs a matching EndGroup. Until then, all FindChild-based calls on
        /// this renderer resolve beneath the group path.
        /// </summary>
        public void BeginGroup(string group)
        {
            this._ui_groups.Add(group);
            this.rebuild_groups();
        }
        
        /// <summary>
        /// Popping with no open group only logs an error and leaves the state unchanged.
        /// </summary>
        public void EndGroup()
        {
            if (this._ui_groups.Count == 0) {
                GlobalLogger.Error(string.Format("{0} end group: group is mismatch", this));
                return;
            }
            this._ui_groups.RemoveAt(this._ui_groups.Count - 1);
            this.rebuild_groups();
        }
        
        /// <summary>
        /// Path rule: prefix "a/b" with name "c" gives "a/b/c"; the prefix with an empty name gives
        /// "a/b" itself; with no prefix the name passes through. When both are empty the root
        /// itself is returned, as null if it is not a RectTransform.
        /// </summary>
        public RectTransform FindChild(string childName)
        {
            if (!renderRoot) {
                GlobalLogger.Error(string.Format("{0} has not renderer", this));
                return null;
            }
            string text = (!string.IsNullOrEmpty(this._root_prefix)) ? ((!string.IsNullOrEmpty(childName)) ? (this._root_prefix + "/" + childName) : this._root_prefix) : childName;
            if (string.IsNullOrEmpty(text))
            {
                return renderRoot as RectTransform;
            }
            Transform transform = renderRoot.Find(text);
            // A hit that is a plain Transform rather than a RectTransform is logged and returned
            // as null, just like a miss.
            if (transform as RectTransform == null)
            {
                GlobalLogger.Error(string.Format("[{0}] not found in {1}", text, this));
            }
            return transform as RectTransform;
        }
        
        private static void play_animation(Component o, string anim)
        {
            // The Animator is re-enabled before Play because stop_animation stops it by disabling
            // the component.
            Animator animator = o.GetComponent<Animator>();
            if (animator)
            {
                animator.enabled = true;
                animator.Play(anim);
            }
        }
        
        public void PlayAnimation(string o, string anim)
        {
            RectTransform t = FindChild(o);
            if (t)
            {
                play_animation(t, anim);
            }
        }
        
        private static void stop_animation(Component o)
        {
            // Disabling the Animator freezes the object at its current pose rather than resetting
            // it; nothing happens if there is no Animator.
            Animator animator = o.GetComponent<Animator>();
            if (animator)
            {
                animator.enabled = false;
            }
        }
        
        public void StopAnimation(string o)
        {
            RectTransform t = FindChild(o);
            if (t)
            {
                stop_animation(t);
            }
        }
        
        /// <summary>
        /// Returns the UITween_Dll it found, or null if the path or the component is missing, so a
        /// caller can tell a played tween from a miss.
        /// </summary>
        public UITween_Dll PlayTween(string o)
        {
            RectTransform rectTransform = this.FindChild(o);
            if (rectTransform)
            {
                UITween_Dll component = rectTransform.GetComponent<UITween_Dll>();
                if (component)
                {
                    component.Play();
                }
                return component;
            }
            return null;
        }
        
        public void StopTween(string o)
        {
            RectTransform rectTransform = this.FindChild(o);
            if (rectTransform)
            {
                UITween_Dll component = rectTransform.GetComponent<UITween_Dll>();
                if (component)
                {
                    component.Stop();
                }
            }
        }
        
        public void SetActive(string o, bool val)
        {
            RectTransform t = FindChild(o);
            if (t && t.gameObject)
            {
                GameObjectUtils.SetActive(t.gameObject, val);
            }
        }
        
        /// <summary>
        /// activeSelf reports only the object's own flag, so this can return true while an inactive
        /// parent keeps the object hidden.
        /// </summary>
        public bool GetActive(string o)
        {
            RectTransform t = this.FindChild(o);
            return t && t.gameObject.activeSelf;
        }

        protected void SetValue<T>(string o, T val)
        {
            SetValue<T>(o, val, false);
        } 
        
        /// <summary>
        /// Writes through IValueField&lt;T&gt; on the target, or on a child when includeChild is
        /// set. If no field is found the call does nothing, apart from FindChild's log when the
        /// path is missing.
        /// </summary>
        protected void SetValue<T>(string o, T val, bool includeChild)
        {
            internal_getcomponent<IValueField<T>>(FindChild(o), includeChild)?.SetValue(val);
        }
        
        protected T GetValue<T>(string o)
        {
            return GetValue<T>(o, false);
        }
        
        /// <summary>
        /// A missing path or field yields default(T): 0 for numbers, false for bool, null for
        /// string and object.
        /// </summary>
        protected T GetValue<T>(string o, bool includeChild)
        {
            IValueField<T> t = internal_getcomponent<IValueField<T>>(FindChild(o), includeChild);
            return t == null ? default(T) : t.GetValue();
        }
        
        /// <summary>
        /// Keyed variant: the target must implement IValueField&lt;T0, T1&gt;, with key choosing
        /// the slot, such as the Index used by the At methods below.
        /// </summary>
        protected void SetValutAt<T0, T1>(string o, T0 key, T1 val, bool includeChild)
        {
            internal_getcomponent<IValueField<T0, T1>>(FindChild(o), includeChild)?.SetValue(key, val);
        }
        
        protected void SetValutAt<T1, T2>(string o, T1 key, T2 val)
        {
            SetValutAt<T1, T2>(o, key, val, false);
        }
        
        /// <summary>
        /// Returns default(T2) when the target has no keyed field of these types.
        /// </summary>
        protected T2 GetValueAt<T1, T2>(string o, T1 key, bool includeChild)
        {
            IValueField<T1,T2> t = internal_getcomponent<IValueField<T1, T2>>(FindChild(o), includeChild);
            return t == null ? default(T2) : t.GetValue(key);
        }

        protected T2 GetValueAt<T1, T2>(string o, T1 key)
        {
            return GetValueAt<T1, T2>(o, key, false);
        }

        public string GetColor(string o)
        {
            return GetColor(o , false);
        }
        
        /// <summary>
        /// Reads the value as a Color and formats it with ColorUtils; a missing field formats
        /// default(Color).
        /// </summary>
        public string GetColor(string o, bool includeChild)
        {
            Color v = GetValue<Color>(o, includeChild);
            return ColorUtils.ColorToString(v);
        }
        
        /// <summary>
        /// Parses v with ColorUtils.StringToColor, then stores it through the Color overload.
        /// </summary>
        public void SetColor(string o, string v, bool includeChild)
        {
            Color _v = ColorUtils.StringToColor(v);
            SetColor(o, _v, includeChild);
        }
        
        public void SetColor(string o, string v)
        {
            SetColor(o, v, false);
        }
        
        public void SetColor(string o, Color v, bool includeChild)
        {
            SetValue<Color>(o, v, includeChild);
        }
        
        public void SetColor(string o, Color v)
        {
            SetColor(o, v, false);
        }
        
        public string GetString(string o)
        {
            return this.GetValue<string>(o);
        }
        
        public void SetString(string o, string v)
        {
            SetValue<string>(o, v);
        }
        
        public string GetString(string o, bool includeChild)
        {
            return GetValue<string>(o, includeChild);
        }
        
        public void SetString(string o, string v, bool includeChid)
        {
            SetValue<string>(o, v , includeChid);
        }
        
        public int GetInt(string o)
        {
            return GetValue<int>(o);
        }
        
        public void SetInt(string o, int v)
        {
            SetValue<int>(o, v);
        }
        
        public int GetInt(string o, bool includeChild)
        {
            return GetValue<int>(o, includeChild);
        }
        
        public void SetInt(string o, int v, bool includeChild)
        {
            SetValue<int>(o, v, includeChild);
        }
        
        public Float GetFloat(string o)
        {
            return GetValue<Float>(o);
        }
        
        public void SetFloat(string o, Float v)
        {
            SetValue<Float>(o, v);
        }
        
        public Float GetFloat(string o, bool includeChild)
        {
            return GetValue<Float>(o, includeChild);
        }
        
        public void SetFloat(string o, Float v, bool includeChild)
        {
            SetValue<Float>(o, v , includeChild);
        }
        
        public long GetLong(string o)
        {
            return GetValue<long>(o);
        }
        
        public void SetLong(string o, long v)
        {
            SetValue(o, v);
        }
        
        public long GetLong(string o, bool includeChild)
        {
            return GetValue<long>(o , includeChild);
        }
        
        public void SetLong(string o, long v, bool includeChild)
        {
            SetValue<long>(o, v, includeChild);
        }
        
        public bool GetBool(string o)
        {
            return this.GetValue<bool>(o);
        }
        
        public void SetBool(string o, bool v)
        {
            this.SetValue<bool>(o, v);
        }
        
        public bool GetBool(string o, bool includeChild)
        {
            return GetValue<bool>(o, includeChild);
        }
        
        public void SetBool(string o, bool v, bool includeChild)
        {
            this.SetValue<bool>(o, v, includeChild);
        }
        
        public double GetDouble(string o)
        {
            return GetValue<double>(o);
        }
        
        public void SetDouble(string o, double v)
        {
            SetValue<double>(o, v);
        }
        
        public double GetDouble(string o, bool includeChild)
        {
            return GetValue<double>(o , includeChild); 
        }
        
        public void SetDouble(string o, double v, bool includeChild)
        {
            SetValue<double>(o, v, includeChild);
        }
        
        public void SetObject(string o, object v)
        {
            SetValue<object>(o, v);
        }
        
        public void SetObject(string o, object v, bool includeChild)
        {
            SetValue<object>(o, v, includeChild);
        }
        
        public object GetObject(string o)
        {
            return GetValue<object>(o);
        }
        
        public object GetObject(string o, bool includeChild)
        {
            return GetValue<object>(o, includeChild);
        }
       
        /// <summary>
        /// Packs both arguments into one LuaStruct and sends it as a single value, so the target
        /// must implement IValueField of that exact LuaStruct type. The other pair setters below
        /// work the same way with their own type arguments.
        /// </summary>
        public void SetStringDouble(string o, string arg0, double arg1)
        {
            LuaStruct<string, double> a;
            a.value0 = arg0;
            a.value1 = arg1;
            SetValue(o , a);
        }
        
        public void SetStringFloat(string o, string arg0, float arg1)
        {
            LuaStruct<string, float> a;
            a.value0 = arg0;
            a.value1 = arg1;
            SetValue(o , a);
        }
        
        public void SetIntInt(string o, int arg0, int arg1)
        {
            LuaStruct<int, int> a;
            a.value0 = arg0;
            a.value1 = arg1;
            SetValue(o , a);
        }
        
        public void SetIntFloat(string o, int arg0, float arg1)
        {
            LuaStruct<int, float> a;
            a.value0 = arg0;
            a.value1 = arg1;
            SetValue(o , a);
        }
        
        public void SetLongLong(string o, long arg0, long arg1)
        {
            LuaStruct<long, long> a;
            a.value0 = arg0;
            a.value1 = arg1;
            SetValue(o , a);
        }
        
        /// <summary>
        /// Three-value form: the target needs IValueField&lt;LuaStruct&lt;int, double,
        /// float&gt;&gt;.
        /// </summary>
        public void SetIntDoubleFloat(string o, int arg0, double arg1, Float arg2)
        {
            LuaStruct<int, double, float> a;
            a.value0 = arg0;
            a.value1 = arg1;
            a.value2 = arg2;
            SetValue(o , a);
        }

        public void SetStringDoubleFloat(string o, string arg0, double arg1, Float arg2)
        {
            LuaStruct<string, double, Float> a;
            a.value0 = arg0;
            a.value1 = arg1;
            a.value2 = arg2;
            SetValue(o, a);
        }
        
        /// <summary>
        /// Index-addressed setters and getters: each one forwards the index as the key of an
        /// IValueField&lt;int, T&gt; lookup.
        /// </summary>
        public void SetStringAt(string o, Index index, string val, bool includeChild)
        {
            SetValutAt<int, string>(o, index, val , includeChild);
        }
        
        public void SetStringAt(string o, Index index, string val)
        {
            SetValutAt<int, string>(o, index, val);
        }
        
        public string GetStringAt(string o, Index index, bool includeChild)
        {
            return GetValueAt<int, string>(o, index, includeChild);
        }
        
        public string GetStringAt(string o, Index index)
        {
            return GetValueAt<int, string>(o, index);
        }
        
        public void SetBoolAt(string o, Index index, bool val, bool includeChild)
        {
            SetValutAt<int, bool>(o, index, val, includeChild);
        }
        
        public void SetBoolAt(string o, Index index, bool val)
        {
            SetValutAt<int, bool>(o, index, val);
        }
        
        public bool GetBoolAt(string o, Index index, bool includeChild)
        {
            return GetValueAt<int, bool>(o, index, includeChild);
        }
        
        public bool GetBoolAt(string o, Index index)
        {
            return GetValueAt<int, bool>(o, index);
        }
       
        public void SetFloatAt(string o, Index index, Float val, bool includeChild)
        {
            SetValutAt<int, Float>(o, index, val, includeChild);
        }
        
        public void SetFloatAt(string o, Index index, Float val)
        {
            SetValutAt<int, Float>(o, index, val);
        }
        
        public Float GetFloatAt(string o, Index index, bool includeChild)
        {
            return GetValueAt<int, Float>(o, index, includeChild);
        }
        
        public Float GetFloatAt(string o, Index index)
        {
            return GetValueAt<int, Float>(o, index);
        }
        
        public void SetIntAt(string o, Index index, int val, bool includeChild)
        {
            SetValutAt<int, int>(o, index, val , includeChild);
        }
        
        public void SetIntAt(string o, Index index, int val)
        {
            SetValutAt<int, int>(o, index, val);
        }
        
        public int GetIntAt(string o, Index index, bool includeChild)
        {
            return GetValueAt<int, int>(o, index, includeChild);
        }
        
        public int GetIntAt(string o, Index index)
        {
            return GetValueAt<int, int>(o, index);
        }

        /// <summary>
        /// The string is parsed to a Color first, so the target needs IValueField&lt;int,
        /// Color&gt;.
        /// </summary>
        public void SetColorAt(string o, Index index, string val, bool includeChild)
        {
            Color _val = ColorUtils.StringToColor(val);
            SetValutAt<Index, Color>(o, index, _val, includeChild);
        }
        
        public void SetColorAt(string o, Index index, string val)
        {
            SetColorAt(o, index, val , false);
        }

        /// <summary>
        /// A missing field returns the string form of default(Color).
        /// </summary>
        public string GetColorAt(string o, Index index, bool includeChild)
        {
            Color t = GetValueAt<int, Color>(o, index ,includeChild);
            return ColorUtils.ColorToString(t);
        }
        
        public string GetColorAt(string o, Index index)
        {
            return GetColorAt(o, index, false);
        }
        
        #region 对象列表 与数据面板
        /// <summary>
        /// BlackList hides this overload from Lua, which calls the LuaTable overload instead.
        /// </summary>
        [BlackList]
        public void SetList(string comp, IList<object> val, bool includeChild)
        {
            internal_getcomponent<IDataList>(FindChild(comp), includeChild)?.SetList(val);
        }
        
        public void SetList(string comp, LuaTable tb, bool includeChild)
        {
            // A nil table is replaced with ZeroBuffer<object>.Buffer, so SetList receives that
            // shared buffer instead of null; otherwise xLua casts the table to object[].
            this.SetList(comp, tb == null ? ZeroBuffer<object>.Buffer : tb.Cast<object[]>(), includeChild);
        }
        
        public IDataPane SetPaneFactory(string comp, LuaTable factory)
        {
            return this.SetPaneFactory(comp, factory, false);
        }
        
        /// <summary>
        /// Wraps the Lua table in GridFactory_Lua and installs it on the IDataPane. When the target
        /// has no IDataPane it logs and returns null.
        /// </summary>
        public IDataPane SetPaneFactory(string comp, LuaTable factory, bool includeChild)
        {
            IDataPane t = internal_getcomponent<IDataPane>(FindChild(comp), includeChild);
            if (t != null)
            {
                t.SetFactory(new GridFactory_Lua(factory));
            }
            else
            {
                GlobalLogger.Error(comp + " is not IDataPane");
            }
            return t;
        }
        
        public IRangeField<Float> SetFloatRange(string comp, Float min, Float max)
        {
            return SetFloatRange(comp, min, max, false);
        }
        
        /// <summary>
        /// Returns the range field so callers can keep using it; a missing field logs an error and
        /// returns null.
        /// </summary>
        public IRangeField<Float> SetFloatRange(string comp, Float min, Float max, bool includeChild)
        {
            IRangeField<Float> t = internal_getcomponent<IRangeField<Float>>(FindChild(comp), includeChild);
            if (t != null)
            {
                t.SetRange(min, max);
            }
            else
            {
                GlobalLogger.Error(comp + " is not IDataPane");
            }
            return t;
        }

        /// <summary>
        /// Never searches children. Without a range field both outputs become -1 and an error is
        /// logged, so a caller that sees -1 and -1 cannot tell a missing field from a real range.
        /// </summary>
        public void GetFloatRange(string comp, out Float min , out Float max)
        {
            IRangeField<Float> t = internal_getcomponent<IRangeField<Float>>(FindChild(comp), false);
            if (t != null)
            {
                t.GetRange(out min , out max);
            }
            else
            {
                min = -1;
                max = -1;
                GlobalLogger.Error(comp + " is not IDataPane");
            }
        }
        
        #endregion

        #region UI 侦听
        
        /// <summary>
        /// eventType codes: 1 change, 2 click, 3 drag, 4 drop, 5 data list, 6 complete. Returns the
        /// element that received the listener, or null when the path or a matching component is
        /// missing.
        /// </summary>
        public IUIElement AddListener(string name, Int32 eventType, LuaFunction call)
        {
            Transform o = FindChild(name);
            if (o)
            {
                return internal_add_listener(o, eventType, call, false);
            }
            return null;
        } 
        
        public IUIElement AddListener(string name, int eventType, LuaFunction call , bool includeChild) {
            Transform o = FindChild(name);
            if (o)
            {
                return internal_add_listener(o, eventType, call, includeChild);
            }
            return null;
        }
        
        public IUIElement RemoveListener(string name, int eventType, LuaFunction call)
        {
            Transform o = FindChild(name);
            if (o)
            {
                return internal_remove_listener(o, eventType, call, false);
            }
            return null;
        }
        
        public IUIElement RemoveListener(string name, int eventType, LuaFunction call, bool includeChild)
        {
            Transform o = FindChild(name);
            if (o)
            {
                return internal_remove_listener(o, eventType, call, includeChild);
            }
            return null;
        }
       
        /// <summary>
        /// Code-less form: adds the call to whatever ILuaEvent component the target has.
        /// </summary>
        public IUIElement AddListener(string name, LuaFunction call)
        {
            return AddListener(name, call, false);
        }
        
        public IUIElement AddListener(string name, LuaFunction call, bool includeChild)
        {
            // The listener is added whenever an ILuaEvent is found, but the return is null if that
            // component is not also an IUIElement, so null does not prove that nothing was
            // registered. A missing path still reaches internal_getcomponent, which returns null
            // for it.
            Transform _o = FindChild(name);
            ILuaEvent _e = internal_getcomponent<ILuaEvent>(_o, includeChild);
            _e?.AddListener(call);
            return _e as IUIElement;
        }
        
        public IUIElement RemoveListener(string name, LuaFunction call)
        {
            return RemoveListener(name, call, false);
        }
       
        public IUIElement RemoveListener(string name, LuaFunction call, bool includeChild)
        {
            Transform _o = FindChild(name);
            ILuaEvent _e = internal_getcomponent<ILuaEvent>(_o, includeChild);
            _e?.RemoveListener(call);
            return _e as IUIElement;
        }
        
        /// <summary>
        /// Candidates are tried in a fixed order for each code, stopping at the first that is an
        /// IUIElement. Click tries IUIClickable, then IUIClickable&lt;string&gt;; change tries int,
        /// then bool, then non-generic IUIChangable. A code that matches nothing returns null.
        /// </summary>
        private static IUIElement internal_add_listener(Transform o, Int32 eventType, LuaFunction call, bool includeChild)
        {
            IUIElement res;
            if (eventType == 2)
            {
                if (internal_add_lualistener<IUIClickable>(o, call, includeChild, out res))
                {
                    return res;
                }
                if (internal_add_lualistener<IUIClickable<string>>(o, call, includeChild, out res))
                {
                    return res;
                }
            }
            if (eventType == 1)
            {
                if (internal_add_lualistener<IUIChangable<int>>(o, call, includeChild , out res))
                {
                    return res;
                }
                if (internal_add_lualistener<IUIChangable<bool>>(o, call, includeChild , out res))
                {
                    return res;
                }
                if (internal_add_lualistener<IUIChangable>(o, call, includeChild , out res))
                {
                    return res;
                }
            }
            if (eventType == 3 && internal_add_lualistener<IUIDragable>(o, call , includeChild , out res))
            {
                return res;
            }
            if (eventType == 4 && internal_add_lualistener<IUIDropable>(o, call , includeChild , out res))
            {
                return res;
            }
            if (eventType == 5 && internal_add_lualistener<IDataList>(o, call , includeChild , out res))
            {
                return res;
            }
            if (eventType == 6 && internal_add_lualistener<IUIComplete>(o, call, includeChild, out res))
            {
                return res;
            }
            return null;
        }
       
        /// <summary>
        /// Uses the same candidate order as internal_add_listener, so a removal reaches the
        /// interface the add chose on the same component.
        /// </summary>
        private static IUIElement internal_remove_listener(Transform o, Int32 eventType, LuaFunction call, bool includeChild)
        {
            IUIElement res;
            if (eventType == 2)
            {
                if (internal_remove_lualistener<IUIClickable>(o, call, includeChild, out res))
                {
                    return res;
                }
                if (internal_remove_lualistener<IUIClickable<string>>(o, call, includeChild, out res))
                {
                    return res;
                }
            }
            if (eventType == 1)
            {
                if (internal_remove_lualistener<IUIChangable<int>>(o, call, includeChild , out res))
                {
                    return res;
                }
                if (internal_remove_lualistener<IUIChangable<bool>>(o, call, includeChild , out res))
                {
                    return res;
                }
                if (internal_remove_lualistener<IUIChangable>(o, call, includeChild , out res))
                {
                    return res;
                }
            }
            if (eventType == 3 && internal_remove_lualistener<IUIDragable>(o, call, includeChild, out res))
            {
                return res;
            }
            if (eventType == 4 && internal_remove_lualistener<IUIDropable>(o, call, includeChild, out res))
            {
                return res;
            }
            if (eventType == 5 && internal_remove_lualistener<IDataList>(o, call, includeChild, out res))
            {
                return res;
            }
            if (eventType == 6 && internal_remove_lualistener<IUIComplete>(o, call, includeChild, out res))
            {
                return res;
            }
            return null;
        }

        /// <summary>
        /// If a T is found that is not an IUIElement, the listener is still added and false is
        /// returned, so the caller also goes on to try its next candidate type.
        /// </summary>
        private static bool internal_add_lualistener<T>(Transform o, LuaFunction call, bool includeChild, out IUIElement t) where T:class, ILuaEvent
        {
            T _e = internal_getcomponent<T>(o, includeChild);
            _e?.AddListener(call);
            t = _e as IUIElement;
            return t != null;
        }
       
        private static bool internal_remove_lualistener<T>(Transform o, LuaFunction call, bool includeChild, out IUIElement t) where T:class, ILuaEvent
        {
            T _e = internal_getcomponent<T>(o, includeChild);
            _e?.RemoveListener(call);
            t = _e as IUIElement;
            return t != null;
        }
        
        /// <summary>
        /// Checks t itself first, and searches descendants only when includeChild is set and t has
        /// no T; Unity's GetComponentInChildren skips inactive children by default. Being internal,
        /// it is also reachable from other classes in this assembly.
        /// </summary>
        internal static T internal_getcomponent<T>(Transform t, bool includeChild) where T:class 
        {
            if (!t)
                return null;
            T _e = t.GetComponent<T>();
            if (_e == null && includeChild)
                _e = t.GetComponentInChildren<T>();
            return _e;
        }
        #endregion
    }
}
