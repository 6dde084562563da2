/*
 * Converts objects to and from JsonNode trees by reflection, by two separate routes. ToJson and
 * FromJson are driven by the declared type: arrays first, then the exact-type primitive tables,
 * then enums as ints, and otherwise recursion into serializable fields through write and read,
 * with a nesting limit. Serialize is driven by the runtime value: a parameterless ToJson method on
 * the object wins, then the primitive table, arrays, enums, Unity objects as an id or as fields,
 * and finally plain fields, with null results dropped. Fields are chosen by Unity's rules, and the
 * static m_must_file_id flag that MustFileIdGuard toggles changes how Unity object ids are
 * resolved.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using pure.utils.memory;
using UnityEngine;

namespace pure.utils.json
{
	public static class JsonSerializer
	{
		public delegate JsonNode PrimaryToJson(object obj);
		public delegate object PrimaryFromJson(JsonNode jo);
		
		/// <summary>
		/// The constructor sets the shared static flag and Dispose clears it, so use it in a using
		/// block; because the flag is a single bool, disposing any guard clears it even while an
		/// outer guard is still open.
		/// </summary>
		public class MustFileIdGuard : IDisposable
		{
			public MustFileIdGuard()
			{
				m_must_file_id = true;
			}

			public void Dispose()
			{
				m_must_file_id = false;
			}
		}
		#region serialize

		/// <summary>
		/// Lookup is by exact Type, so subclasses and other types fall through. ulong goes through
		/// double, so values above 2^53 can round (2^53 + 1 becomes 2^53), and uint widens to long
		/// to keep values above int.MaxValue.
		/// </summary>
		static readonly Dictionary<Type, PrimaryToJson> primary_writer = new Dictionary<Type, PrimaryToJson>
		                                                                 {
			                                                                 {typeof(string), o => (JsonNode)(o as string)},
			                                                                 {typeof(double), o => (JsonNode)(double)o},
			                                                                 {typeof(float), o => (JsonNode)(float)o},
			                                                                 {typeof(long), o => (JsonNode)(long)o},
			                                                                 { typeof(int), o => (JsonNode)(int)o },
			                                                                 { typeof(short), o => (JsonNode)(short)o },
			                                                                 { typeof(byte), o => (JsonNode)(byte)o },
			                                                                 { typeof(ulong), o => (JsonNode)(double)(ulong)o },
			                                                                 { typeof(uint), o => (JsonNode)(long)(uint)o },
			                                                                 { typeof(ushort), o => (JsonNode)(ushort)o },
			                                                                 {typeof(bool), o => (JsonNode)(bool)o},
			                                                                 {typeof(Vector2), o => (JsonNode)(Vector2)o},
			                                                                 {typeof(Vector3), o => (JsonNode)(Vector3)o},
			                                                                 {typeof(Vector4), o => (JsonNode)(Vector4)o},
			                                                                 {typeof(Rect), o => (JsonNode)(Rect)o},
			                                                                 {typeof(mathTools.HashCode), o => (JsonNode)(mathTools.HashCode)o},
		                                                                 };

		/// <summary>
		/// Mirrors the writer table, reading ulong back through double and uint through long. A
		/// bool is read from the node's string form, and only exactly "True" gives true.
		/// </summary>
		static readonly Dictionary<Type, PrimaryFromJson> primary_reader = new Dictionary<Type, PrimaryFromJson>
		                                                                   {
			                                                                   {typeof(string), o => (string)o},
			                                                                   {typeof(double), o => (double)o},
			                                                                   {typeof(float), o => (float)o},
			                                                                   {typeof(long), o => (long)o},
			                                                                   { typeof(int), o => (int)o },
			                                                                   { typeof(short), o => (short)o },
			                                                                   { typeof(byte), o => (byte)o },
			                                                                   { typeof(ulong), o => (ulong)(double)o },
			                                                                   { typeof(uint), o => (uint)(long)o },
			                                                                   { typeof(ushort), o => (ushort)o },
			                                                                   {typeof(bool), o => (string)o == "True"},
			                                                                   {typeof(Vector2), o => (Vector2)o},
			                                                                   {typeof(Vector3), o => (Vector3)o},
			                                                                   {typeof(Vector4), o => (Vector4)o},
			                                                                   {typeof(Rect), o => (Rect)o},
			                                                                   {typeof(mathTools.HashCode), o => (mathTools.HashCode)o},
		                                                                   };

		static bool get_writer(Type type, out PrimaryToJson writer)
		{
			return primary_writer.TryGetValue(type, out writer);
		}

		static bool get_reader(Type type, out PrimaryFromJson writer)
		{
			return primary_reader.TryGetValue(type, out writer);
		}

		/// <summary>
		/// Reads each serializable field of the runtime type and converts it through ToJson by its
		/// declared field type at deep + 1; a field whose result is null is left out of the object.
		/// </summary>
		static JsonObject write(object obj, int deep)
		{
			JsonObject jo = new JsonObject();

			foreach (var field in get_serialize_fields(obj.GetType()))
			{
				var jt = ToJson(field.GetValue(obj), field.FieldType, deep + 1);
				if (jt != null)
					jo[field.Name] = jt;
			}

			return jo;
		}

		/// <summary>
		/// deep grows by one for each nested object or array element. ToJson(x, t) calls write at
		/// 0, and its fields are converted at 1, so content nested more than ten levels down
		/// throws, and so does a self-referencing graph.
		/// </summary>
		public static JsonNode ToJson(object value, Type value_t, int deep = 0)
		{
			if (deep > 10)
				throw new Exception(value_t.Name + " deep over 10 ");

			if (value_t.IsArray)
			{
				var valueType = value_t.GetElementType();
				if (valueType == null)
					throw new Exception(value_t.Name + " is not Ilist ");

				JsonArray arr = new JsonArray();
				// A null array still yields an empty JsonArray rather than null, so the containing
				// field keeps its key.
				if (value == null)
					return arr;

				var arr_ilist = ((Array)value);
				for (int i = 0; i < arr_ilist.Length; i++)
				{
					arr.Add(ToJson(arr_ilist.GetValue(i), valueType, deep + 1));
				}

				return arr;
			}

			PrimaryToJson writer;
			if (get_writer(value_t, out writer))
				return writer(value);

			// Enums are checked after the table because no enum type is a key there, and each
			// value is stored as its int.
			if (value_t.IsEnum)
				return (int)value;
			
			// A null object yields null, which makes write omit the field.
			if (value == null)
				return null;

			return write(value, deep);
		}


		/// <summary>
		/// Only fields whose name exists in the node are assigned, so any other field keeps the
		/// value the constructor gave it.
		/// </summary>
		static void read(object obj, JsonNode jo)
		{
			foreach (var field in get_serialize_fields(obj.GetType()))
			{
				if (!jo.ContainsKey(field.Name)) continue;
				field.SetValue(obj, FromJson(jo[field.Name], field.FieldType));
			}
		}

		/// <summary>
		/// Reverses ToJson: arrays are rebuilt element by element, primitives come from the reader
		/// table, enums come from ints, and any other type is constructed and filled field by
		/// field.
		/// </summary>
		public static object FromJson(JsonNode jo, Type type)
		{
			if (type.IsArray)
			{
				var elementType = type.GetElementType();
				if (elementType == null)
					throw new Exception(type.Name + " is not Ilist ");

				JsonArray arr = jo as JsonArray;
				// A node that is not an array gives an empty array of the element type rather than
				// null.
				if (arr == null)
					return Array.CreateInstance(elementType, 0);

				System.Collections.IList list = Array.CreateInstance(elementType, arr.Count);

				for (int i = 0; i < arr.Count; i++)
				{
					list[i] = FromJson(arr[i], elementType);
				}

				return list;
			}

			PrimaryFromJson reader;
			if (get_reader(type, out reader))
				return reader(jo);

			if (type.IsEnum)
				return Enum.ToObject(type, (int)jo);

			// Activator needs a parameterless constructor. For value types, o is a box, so
			// SetValue in read updates the same box that is returned.
			var o = Activator.CreateInstance(type);
			read(o, jo);
			return o;
		}

		/// <summary>
		/// Finds an instance method, public or not, that takes no parameters and whose name
		/// lowercases to "tojson". The first one found wins, and it returns true even when the
		/// result is not a JsonNode, in which case jo is null.
		/// </summary>
		static bool try_tojson_implements(object obj, out JsonNode jo)
		{
			foreach (var method in obj.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase))
			{
				if (method.Name.ToLower() != "tojson" || method.GetParameters().Length != 0) continue;

				jo = method.Invoke(obj, null) as JsonNode;
				return true;
			}

			jo = null;
			return false;
		}

		/// <summary>
		/// to_instance_id applies only to a top-level Unity object; nested fields and array
		/// elements are always serialized with true.
		/// </summary>
		public static JsonNode Serialize(object obj, bool to_instance_id = true)
		{
			return serialize_object(obj, to_instance_id);
		}

		static JsonNode serialize_object(object obj, bool toinstanceId)
		{
			if (obj == null) return null;

			JsonNode jsonNode;
			if (try_tojson_implements(obj, out jsonNode)) return jsonNode;

			Type obj_type = obj.GetType();
			PrimaryToJson func;
			// The lookup uses the exact runtime type of the boxed value, for example boxed int to
			// the int writer.
			if (primary_writer.TryGetValue(obj_type, out func))
			{
				return func(obj);
			}

			if (obj_type.IsArray)
			{
				return serialize_array(obj);
			}

			if (obj_type.IsEnum)
				return serialize_enum(obj);

			if (obj_type.IsSubclassOf(typeof(UnityEngine.Object)))
			{
				return serialize_unityobject(obj, toinstanceId);
			}

			return serialize_fields(obj);
		}

		/// <summary>
		/// Works like write, but each field is converted by its runtime value through
		/// serialize_object, not by its declared type, and null results are skipped.
		/// </summary>
		static JsonNode serialize_fields(object obj)
		{
			var fields = obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			JsonObject jo = new JsonObject();
			foreach (var field in fields)
			{
				if (!serializable(field)) continue;
				var f = serialize_object(field.GetValue(obj), true);
				if (f == null) continue;
				jo[field.Name] = f;
			}

			return jo;
		}

		#region 序列化

		/// <summary>
		/// 实现了UnityEngine.serializable 一样的序列化规则
		/// </summary>
		static bool serializable(this FieldInfo field)
		{
			// [NonSerialized] excludes a field even if it is public. A non-public field is
			// included only when it carries [SerializeField] directly, since inheritance is not
			// searched.
			if (field.GetCustomAttribute<NonSerializedAttribute>() != null) return false;
			if (field.IsPublic) return true;
			return field.GetCustomAttribute<SerializeField>(false) != null;
		}

		/// <summary>
		/// Only one-dimensional arrays are accepted. Null elements are skipped and the rest written
		/// at consecutive indices, so [a, null, b] gives two entries, and null is returned when
		/// nothing remains, which drops an empty array from its parent.
		/// </summary>
		static JsonNode serialize_array(object obj)
		{
			if (obj.GetType().GetArrayRank() != 1)
				throw new Exception("multiple dimension array not support");

			JsonArray arr = new JsonArray();
			var list = (System.Collections.IList)obj;
			int arri = 0;
			for (int i = 0; i < list.Count; i++)
			{
				var val = serialize_object(list[i], true);
				if (val == null) continue;
				arr[arri++] = val;
			}
			return arri <= 0 ? null : arr;
		}

		#endregion

		#region 反序列化

		/// <summary>
		/// Returns the same field set that serializable selects, as a fresh array.
		/// </summary>
		static IEnumerable<FieldInfo> get_serialize_fields(Type type)
		{
			var fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			using (var t = new RecycleListVO<FieldInfo>())
			{
				foreach (var field in fields)
				{
					if (!serializable(field)) continue;
					t.list.Add(field);
				}

				// ToArray copies the fields out before the using block disposes the list wrapper,
				// so callers never hold t.list.
				return t.list.ToArray();
			}
		}
		
		
		#endregion

		static JsonNode serialize_enum(object obj)
		{
			// Parsing the ToString name back yields the same value, including comma-separated flag
			// combinations, which is then unboxed as int.
			return (int)Enum.Parse(obj.GetType(), obj.ToString());
		}

		static JsonNode serialize_unityobject(object obj, bool toinstanceId)
		{
			var u = obj as UnityEngine.Object;
			// Unity's bool conversion is false for destroyed objects, so a destroyed or missing
			// object is written as 0.
			if (toinstanceId)
				return u && u != null ? u.GetObjectId() : 0L;

			return serialize_fields(obj);
		}

		/// <summary>
		/// Shared static state set only by MustFileIdGuard; while it is true, instance ids are not
		/// used.
		/// </summary>
		static bool m_must_file_id;
		/// <summary>
		/// file_id starts at 0, so without the flag the result is GetInstanceID. With the flag set,
		/// the method always throws: immediately if obj is neither a GameObject nor a Component,
		/// and otherwise with a report of its transform chain.
		/// </summary>
		static long get_unity_file_id(UnityEngine.Object obj)
		{
			var file_id = 0;
			if (file_id == 0 &&  !m_must_file_id) file_id = obj.GetInstanceID();
			if (file_id == 0)
			{
				GameObject target = null;
				GameObject go = obj as GameObject;
				if (go != null) target = go;
				else
				{
					Component com = obj as Component;
					if (com != null) target = com.gameObject;
				}

				if (!target)
				{
					throw new Exception(string.Format("{0} id is 0", obj));
				}

				var t = target.transform;
				List<GameObject> path = new List<GameObject>();
				while (t)
				{
					path.Add(t.gameObject);
					t = t.parent;
				}

				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				// The chain was collected from leaf to root, and reversing it lists the root first
				// in the report.
				path.Reverse();
				foreach (var s in path)
				{
					// Every ancestor line carries its own id; the object itself is printed without
					// one.
					if(s  != obj)
					sb.AppendFormat("{0} - {1} \r\n", s, get_unity_file_id(s));
					else
					{
						sb.AppendFormat("{0} \r\n", s);
					}
				}

				sb.AppendFormat("{0} \r\n", obj);

				throw new Exception(string.Format("{0} id is 0", sb));
			}

			return file_id;
		}

		public static long GetObjectId(this UnityEngine.Object o)
		{
			// Unity's bool conversion makes null or destroyed objects return 0 before any id
			// lookup.
			if (!o) return 0;
			return get_unity_file_id(o);
		}

		#endregion
	}
}
