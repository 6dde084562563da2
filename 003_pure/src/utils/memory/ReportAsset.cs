/*
 * Builds a memory snapshot of which UnityEngine.Object instances are reachable from static fields
 * and properties of loaded game assemblies, and through which chain of members. A Lua or C# caller
 * starts snap_mem as a coroutine, which steps through each assembly's types one checkable type per
 * frame. For each type, check_type walks its static members while search_fields recurses through
 * instance fields, properties and collections. Paths found per type are merged into one
 * object-keyed table and written to a timestamped .mem file. The shared running flag lets Stop, or
 * leaving play mode, end the walk early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using pure.utils.debug;
using pure.lua;
using pure.utils.fileTools;
using pure.utils.task;
using UnityEngine;
using XLua;

namespace pure.utils.memory
{
    [LuaCallCSharp]
    [LuaNameSpace]
    public static class ReportAsset
    {

        /// <summary>
        /// Set when a snapshot starts and cleared on completion, by Stop, or when play mode ends;
        /// every loop checks it between steps.
        /// </summary>
        public static bool running { get; private set; }

        /// <summary>
        /// Keeps assemblies whose full name contains Assembly, game or pure, matched
        /// case-sensitively.
        /// </summary>
        private static IEnumerable<Assembly> get_assemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies().Where(a =>
                    a.FullName.Contains("Assembly") 
                    || a.FullName.Contains("game")
                    || a.FullName.Contains("pure")
            );
        }

        [LuaNameSpace]
        public static void Stop()
        {
            running = false;
        }

        [LuaNameSpace]
        public static void SnapMemory(LuaTable tb)
        {
            running = true;
            SnapUpdate on_update = default;
            SnapComplete on_complete = default;
            LuaFunction func;
            if (tb.TryGet("onUpdate", out func))
            {
                on_update = func.Cast<SnapUpdate>();
            }

            if (tb.TryGet("onComplete", out func))
            {
                on_complete = func.Cast<SnapComplete>();
            }

            CoroutineTask.StartCoroutine(snap_mem(on_update, on_complete));
        }

        [CSharpCallLua]
        public delegate void SnapComplete();

        [CSharpCallLua]
        public delegate void SnapUpdate(string o, float p);

        [BlackList]
        public static void SnapMemory(SnapUpdate onUpdate, SnapComplete onComplete)
        {
            running = true;
            CoroutineTask.StartCoroutine(snap_mem(onUpdate, onComplete));
        }

        /// <summary>
        /// Drives each assembly's enumerator by hand so it can test running and play mode before
        /// each frame yield; if either check fails, nothing is written and on_complete is not
        /// called.
        /// </summary>
        private static IEnumerator snap_mem(SnapUpdate on_update, SnapComplete on_complete)
        {
            var all_assembly = get_assemblies();
            Dictionary<object, UsaStack> all = new Dictionary<object, UsaStack>();
            foreach (var assembly in all_assembly)
            {
                var e = check_assembly_async(assembly, all, on_update);
                while (e.MoveNext())
                {
                    if (!running) yield break;
                    if (!Application.isPlaying)
                    {
                        running = false;
                        yield break;
                    }

                    yield return null;
                    
                }
            }

            if (!running) yield break;

            on_update?.Invoke("write file", 0.5f);

            // The name has minute resolution and the writer overwrites, so two snapshots in the
            // same minute leave only the later file.
            var file_name = DateTime.Now.ToString("yy-MM-dd_HH-mm") + ".mem";
            var folder = FileTools.persistentRuntimePath + "/memory_snap";
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            var file_path = folder + "/" + file_name;
            using (var writer = new StreamWriter(file_path, false))
            {
                // Each entry writes one usage block for an object, listing every path that reached
                // it.
                foreach (var it in all)
                {
                    writer.Write(it.Value.ToString());
                }
            }

            on_complete?.Invoke();

            running = false;
            
            Debug.Log("snap mem complete:" + file_path);
            yield break;
        }


        /// <summary>
        /// Skips any assembly whose name contains edit in any case, then yields one frame after
        /// each checkable type. Progress is the type index over the type count, so index 50 of 200
        /// gives 0.25.
        /// </summary>
        private static IEnumerator check_assembly_async(Assembly assembly, Dictionary<object, UsaStack> all, SnapUpdate on_update)
        {
            
            if (assembly.FullName.ToLower().Contains("edit")) yield break;
            var all_types = assembly.GetTypes();
            var sb = new StringBuilder();

            // Scratch table reused per type: check_type fills it, add_to merges it into all, and
            // it is cleared before the next type.
            var runtime = new Dictionary<object, UsaStack>();
            
            for (int i = 0; i < all_types.Length;i++)
            {
                if (!running) break;
                if (!Application.isPlaying)
                {
                    running = false;
                    break;
                }
                Type t = all_types[i];

                if (t.checkable())
                {
                    on_update?.Invoke(t.FullName, (float)i / all_types.Length);
                    
                    check_type(t, runtime);
                    
                    add_to(runtime, all);
                    
                    runtime.Clear();

                    sb.Length = 0;
                    yield return null;
                }
            }
        }

        /// <summary>
        /// An object already found through an earlier type gets this type's paths appended to its
        /// existing UsaStack; a new object adopts the per-type UsaStack itself.
        /// </summary>
        static void add_to(Dictionary<object, UsaStack> rt, Dictionary<object, UsaStack> all)
        {
            foreach (var kv in rt)
            {
                if (all.TryGetValue(kv.Key, out var _stack))
                {
                    _stack.Add(kv.Value);
                }
                else
                {
                    all.Add(kv.Key, kv.Value);
                }
            }
        }

        /// <summary>
        /// Filters both declared member types and runtime object types. Value types, enums,
        /// strings, this class, GlobalLogger, and types whose namespace or full name contains one
        /// of the listed lowercase fragments are never walked.
        /// </summary>
        private static bool checkable(this Type t)
        {
            if (t == typeof(GlobalLogger)) return false;
            if (t == typeof(ReportAsset)) return false;
            if (t == typeof(string)) return false;
            if (t.IsEnum) return false;
            if (t.IsValueType) return false;

            var name = t.Namespace;
            if (!string.IsNullOrEmpty(name))
            {
                var lower = name.ToLower();
                if (lower.Contains("edit") || lower.Contains("protobuf") || lower.Contains("cpp") || lower.Contains("thread") || lower.Contains("wrap"))
                {
                    return false;
                }
            }

            name = t.FullName;
            if (!string.IsNullOrEmpty(name))
            {
                var lower = name.ToLower();
                if (lower.Contains("thread") || lower.Contains("wrap"))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The closed set is created per type, so an object reachable from two types' statics is
        /// traversed once for each type and collects paths from both.
        /// </summary>
        private static void check_type(Type t, IDictionary<object, UsaStack> usageStack)
        {

            if (!checkable(t)) return;

            usageStack.Clear();
            var closed = new HashSet<object>();
            var base_name = "[C]" + t.Name;
            // Fields and properties have separate try blocks, so a failing field read stops the
            // remaining fields of this type but still lets its properties be read.
            try
            {
                var allFields = t.GetFields(BindingFlags.Default | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
                foreach (var fieldInfo in allFields)
                {

                    var type = fieldInfo.FieldType;
                    if (type.checkable())
                    {
                        var paths = new List<string>();
                        
                        paths.Add(base_name);
                        
                        paths.Add(to_string(fieldInfo));
                        
                        // A null target reads static members; each root path starts with the class
                        // label followed by the member label.
                        search_fields(fieldInfo.GetValue(default), paths, usageStack, closed);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning(t.FullName + "\r\n" + e.Message);
            }
            

            try
            {
                var allProperties = t.GetProperties(BindingFlags.Default | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);

                foreach (var property in allProperties)
                {
                    var type = property.PropertyType;
                    if (type.checkable())
                    {
                        var paths = new List<string>();
                        paths.Add(base_name);
                        paths.Add(to_string(property));
                        // Static property getters run here, so their side effects happen during
                        // the snapshot.
                        search_fields(property.GetValue(default), paths, usageStack, closed);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning(t.FullName + "\r\n" + e.Message);
            }
            
        }

        /// <summary>
        /// Labels path steps: [F] for a field, [P] for a property, and [O] for an object with its
        /// name or text and its runtime type name.
        /// </summary>
        private static string to_string(object obj)
        {
            if (obj == null) return "null";
            if (obj is FieldInfo field)
                return "[F]" + field.Name + " (" + field.FieldType.Name + ")";

            if (obj is PropertyInfo property)
                return "[P]" + property.Name + " (" + property.PropertyType.Name + ")";

            var type_name = obj.GetType().Name;


            if (obj is UnityEngine.Object uobj)
            {
                // If reading a Unity object's name throws, a fixed placeholder name is used
                // together with the type name.
                try
                {
                    return "[O]" + uobj.name + "[" + type_name + "]";

                }
                catch
                {
                    return string.Format("[O]{0}[{1}]", "UNITY_NO_NAME", type_name);
                }
            }


            return string.Format("[O]{0}[{1}]", obj, obj.GetType().Name);
        }


        /// <summary>
        /// Depth-first walk from one object, where paths is the member chain from a static root
        /// down to obj.
        /// </summary>
        private static void search_fields(object obj, List<string> paths,
            IDictionary<object, UsaStack> usageStack, ICollection<object> closed)
        {
            if (obj == default) return;
            var objType = obj.GetType();

            if (!objType.checkable())
            {
                return;
            }

            // A Unity object records the path that reached it before the cycle check. A second
            // route to an already visited object therefore still adds its path, but does not
            // recurse again.
            if (obj is UnityEngine.Object)
            {
                if (!usageStack.TryGetValue(obj, out var _stack))
                {
                    _stack = new UsaStack
                    {
                        obj = obj
                    };
                    usageStack.Add(obj, _stack);
                }

                _stack.AddPath(paths);
            }
            
            if (closed.Contains(obj)) return;
            closed.Add(obj);

            try
            {
                // Collection elements are searched with the collection's own path, without adding
                // a label for the collection or an element index.
                if (obj is IEnumerable iss)
                {
                    foreach (var o in iss)
                    {
                        var check_type = o?.GetType();
                        
                        if (check_type == null || !check_type.checkable()) 
                            continue;
                        
                        
                        search_fields(o, paths, usageStack, closed);
                    }

                    return;
                }

                // Example: a static field Foo.bar holding a Bar whose tex field holds a texture
                // records the path [C]Foo, [F]bar (Bar), the Bar's [O] label, [F]tex (Texture2D).
                var currentPaths = new List<string>(paths);
                
                currentPaths.Add(to_string(obj));

                var fields = objType.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
                foreach (var field in fields)
                {
                    var t = field.FieldType;
                    if (t.checkable())
                    {
                        var fieldValue = field.GetValue(obj);
                        if (fieldValue != default)
                        {
                            var pathList = new List<string>(currentPaths);
                            
                            pathList.Add(to_string(field));
                            
                            search_fields(fieldValue, pathList, usageStack, closed);
                        }
                    }
                }

                // An indexed property makes GetValue throw, and the catch below then ends the walk
                // of this object's remaining members.
                var properties = objType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
                foreach (var propertyInfo in properties)
                {
                    var type = propertyInfo.PropertyType;
                    if (type.checkable())
                    {
                        var propertyValue = propertyInfo.GetValue(obj, default);
                        if (propertyValue != default)
                        {
                            var pathList = new List<string>(currentPaths);
                            pathList.Add(to_string(propertyInfo));
                            search_fields(propertyValue, pathList, usageStack, closed);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning(e.Message);
            }
        }

        /// <summary>
        /// Shared by every UsaStack.ToString call; each call clears it first, so the returned
        /// string is the only copy of that output.
        /// </summary>
        private static StringBuilder builder = new StringBuilder();

        /// <summary>
        /// All reference paths found for one Unity object, each stored as an array copy of the path
        /// list.
        /// </summary>
        private  class UsaStack
        {
            
            internal void AddPath(IEnumerable<string> paths)
            {
                _pathList.Add(paths.ToArray());
            }

            internal void Add(UsaStack src)
            {
                _pathList.AddRange(src._pathList);
            }

            public override string ToString()
            {
                builder.Length = 0;

                builder.AppendFormat("usage: {0}\r\n", to_string(obj));

                // Each path prints as a staircase: its first step is indented one tab and each
                // later step one tab deeper, restarting for the next path.
                for (var i = 0; i < _pathList.Count; i++)
                {
                    var prefix = "\t";
                    var pathList = _pathList[i];
                    for (var j = 0; j < pathList.Length; j++)
                    {
                        builder.AppendFormat("{0}{1}\r\n", prefix, pathList[j]);

                        prefix += "\t";
                    }
                }
                return builder.ToString();
            }

            internal object obj;
            private List<string[]> _pathList = new List<string[]>();
        }
    }
}
