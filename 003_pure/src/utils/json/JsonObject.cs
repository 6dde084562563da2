using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace pure.utils.json
{
	/// <summary>
	/// Keys map to nodes; setting a key to null stores a JSON null.
	/// </summary>
	public class JsonObject : JsonNode, IEnumerable<KeyValuePair<string, JsonNode>>
	{
		/// <summary>
		/// Dictionary promises no enumeration order, so key order in the written text and in index
		/// access follows whatever order it enumerates.
		/// </summary>
		private readonly Dictionary<string, JsonNode> _dict = new Dictionary<string, JsonNode>();

		public override JsonValueType tag { get { return JsonValueType.Object; } }
		public override bool isObject { get { return true; } }
		public override int Count { get { return _dict.Count; } }

		public override Enumerator GetEnumerator() { return new Enumerator(_dict.GetEnumerator()); }

		IEnumerator<KeyValuePair<string, JsonNode>> IEnumerable<KeyValuePair<string, JsonNode>>.GetEnumerator() { return _dict.GetEnumerator(); }

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return _dict.GetEnumerator(); }

		public override JsonNode this[string aKey]
		{
			get
			{
				JsonNode n;
				// A missing key gives null, while a key set to null gives JsonNull.instance, so
				// callers can tell an absent key from a JSON null.
				return _dict.TryGetValue(aKey, out n) ? n : null;
			}
			// Unlike Add, a null key is not mapped to the empty string here, and Dictionary throws
			// on it.
			set { _dict[aKey] = value ?? JsonNull.instance; }
		}

		public override JsonNode this[int aIndex]
		{
			get
			{
				// Index access walks the entries in enumeration order, so each call costs up to
				// Count steps and a loop over all indexes is quadratic.
				if (aIndex < 0 || aIndex >= _dict.Count) return null;
				int i = 0;
				foreach (var kv in _dict)
					if (i++ == aIndex) return kv.Value;
				return null;
			}
			set { }
		}

		public override void Add(string aKey, JsonNode aItem)
		{
			// An existing key is replaced rather than throwing, and a null key is stored under the
			// empty string.
			_dict[aKey ?? string.Empty] = aItem ?? JsonNull.instance;
		}

		public override JsonNode Remove(string aKey)
		{
			JsonNode n;
			// A null key throws from Dictionary; an absent key gives null and leaves the object
			// unchanged.
			if (!_dict.TryGetValue(aKey, out n)) return null;
			_dict.Remove(aKey);
			return n;
		}

		public override JsonNode Remove(JsonNode aNode)
		{
			// Matches by reference and removes only the first match.
			foreach (var kv in _dict)
			{
				if (!ReferenceEquals(kv.Value, aNode)) continue;
				_dict.Remove(kv.Key);
				// Returns straight after the removal, so the enumerator is never advanced over the
				// changed dictionary.
				return aNode;
			}
			return null;
		}

		public override void Clear() { _dict.Clear(); }

		public override bool ContainsKey(string aKey) { return _dict.ContainsKey(aKey); }

		public override JsonNode GetValueOrDefault(string aKey, JsonNode aDefault)
		{
			JsonNode n;
			return _dict.TryGetValue(aKey, out n) ? n : aDefault;
		}

		public bool TryGetValue(string aKey, out JsonNode node) { return _dict.TryGetValue(aKey, out node); }

		/// <summary>
		/// This is the dictionary's live value view, not a copy, so changing the object while
		/// enumerating it throws.
		/// </summary>
		public override IEnumerable<JsonNode> Children { get { return _dict.Values; } }

		internal override void WriteToStringBuilder(StringBuilder sb, int indent, int indentInc, JsonTextMode mode)
		{
			sb.Append('{');
			bool first = true;
			foreach (var kv in _dict)
			{
				// A comma goes before every entry but the first.
				if (!first) sb.Append(',');
				first = false;
				NewLine(sb, indent + indentInc, mode);
				sb.Append('\"').Append(Escape(kv.Key)).Append('\"');
				// Compact writes "key":value; the other modes put a space on each side of the
				// colon.
				sb.Append(mode == JsonTextMode.Compact ? ":" : " : ");
				// Every setter replaces null with JsonNull.instance, so a value here is never
				// null.
				kv.Value.WriteToStringBuilder(sb, indent + indentInc, indentInc, mode);
			}
			// An empty object gets no closing line break and is written as {}.
			if (!first) NewLine(sb, indent, mode);
			sb.Append('}');
		}

		internal override void WriteToStream(IJsonWriteStream stream, int indent, int indentInc, JsonTextMode mode)
		{
			// Keep this in step with WriteToStringBuilder so both outputs match.
			stream.Write('{');
			bool first = true;
			foreach (var kv in _dict)
			{
				if (!first) stream.Write(',');
				first = false;
				NewLine(stream, indent + indentInc, mode);
				stream.Write('\"').Write(Escape(kv.Key)).Write('\"');
				stream.Write(mode == JsonTextMode.Compact ? ":" : " : ");
				kv.Value.WriteToStream(stream, indent + indentInc, indentInc, mode);
			}
			if (!first) NewLine(stream, indent, mode);
			stream.Write('}');
		}
	}

	/// <summary>
	/// An ordered list of nodes; setting an index at or past the end appends.
	/// </summary>
	public class JsonArray : JsonNode, IEnumerable<JsonNode>
	{
		/// <summary>
		/// Every setter replaces null with JsonNull.instance, so no element is null.
		/// </summary>
		private readonly List<JsonNode> _list = new List<JsonNode>();

		public override JsonValueType tag { get { return JsonValueType.Array; } }
		public override bool isArray { get { return true; } }
		public override int Count { get { return _list.Count; } }

		public override Enumerator GetEnumerator() { return new Enumerator(_list.GetEnumerator()); }

		IEnumerator<JsonNode> IEnumerable<JsonNode>.GetEnumerator() { return _list.GetEnumerator(); }

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return _list.GetEnumerator(); }

		public override JsonNode this[int aIndex]
		{
			get { return aIndex < 0 || aIndex >= _list.Count ? null : _list[aIndex]; }
			set
			{
				if (value == null) value = JsonNull.instance;
				// Any index out of range, negative or past the end, appends, so the list never
				// gets gaps.
				if (aIndex < 0 || aIndex >= _list.Count)
					_list.Add(value);
				else
					_list[aIndex] = value;
			}
		}

		public override JsonNode this[string aKey]
		{
			get { return null; }
			// The key is ignored: reading by key always gives null, and each assignment appends,
			// so a["k"] = x; a["k"] = y adds two items.
			set { _list.Add(value ?? JsonNull.instance); }
		}

		public override void Add(string aKey, JsonNode aItem) { _list.Add(aItem ?? JsonNull.instance); }

		public override JsonNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= _list.Count) return null;
			var n = _list[aIndex];
			_list.RemoveAt(aIndex);
			return n;
		}

		public override JsonNode Remove(JsonNode aNode)
		{
			// List.Remove compares with Equals rather than by reference, so a JsonNumber or
			// JsonBool removes the first element with the same value, and the result is aNode, not
			// the removed instance.
			return _list.Remove(aNode) ? aNode : null;
		}

		public override void Clear() { _list.Clear(); }

		public override IEnumerable<JsonNode> Children { get { return _list; } }

		internal override void WriteToStringBuilder(StringBuilder sb, int indent, int indentInc, JsonTextMode mode)
		{
			sb.Append('[');
			for (int i = 0; i < _list.Count; i++)
			{
				if (i > 0) sb.Append(',');
				NewLine(sb, indent + indentInc, mode);
				_list[i].WriteToStringBuilder(sb, indent + indentInc, indentInc, mode);
			}
			if (_list.Count > 0) NewLine(sb, indent, mode);
			sb.Append(']');
		}

		internal override void WriteToStream(IJsonWriteStream stream, int indent, int indentInc, JsonTextMode mode)
		{
			stream.Write('[');
			for (int i = 0; i < _list.Count; i++)
			{
				if (i > 0) stream.Write(',');
				NewLine(stream, indent + indentInc, mode);
				_list[i].WriteToStream(stream, indent + indentInc, indentInc, mode);
			}
			if (_list.Count > 0) NewLine(stream, indent, mode);
			stream.Write(']');
		}
	}

	public class JsonNumber : JsonNode
	{
		private double _data;

		public JsonNumber(double n) { _data = n; }

		public override JsonValueType tag { get { return JsonValueType.Number; } }
		public override bool isNumber { get { return true; } }
		public override Enumerator GetEnumerator() { return new Enumerator(); }

		public override string value
		{
			// "R" gives text that parses back to the same double, and the invariant culture keeps
			// '.' as the decimal point.
			get { return _data.ToString("R", CultureInfo.InvariantCulture); }
			set
			{
				double v;
				// Unparsable text leaves the number unchanged and does not throw.
				if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
					_data = v;
			}
		}

		public override double AsDouble { get { return _data; } set { _data = value; } }
		/// <summary>
		/// The cast truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
		/// </summary>
		public override long AsLong { get { return (long)_data; } set { _data = value; } }
		public override bool AsBool { get { return _data != 0; } set { _data = value ? 1 : 0; } }

		internal override void WriteToStringBuilder(StringBuilder sb, int indent, int indentInc, JsonTextMode mode)
		{
			sb.Append(value);
		}

		internal override void WriteToStream(IJsonWriteStream stream, int indent, int indentInc, JsonTextMode mode)
		{
			stream.Write(value);
		}

		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			if (base.Equals(obj)) return true;
			var n = obj as JsonNumber;
			if (n != null) return _data == n._data;
			// Only these primitive types compare by value; decimal, sbyte, ulong and char give
			// false.
			if (obj is double || obj is float || obj is int || obj is long || obj is short || obj is byte || obj is ushort || obj is uint)
				return _data == System.Convert.ToDouble(obj);
			return false;
		}

		public override int GetHashCode() { return _data.GetHashCode(); }
	}

	/// <summary>
	/// Its text value is the C# spelling ("True"/"False"); it is written as JSON true/false.
	/// </summary>
	public class JsonBool : JsonNode
	{
		private bool _data;

		public JsonBool(bool b) { _data = b; }

		public override JsonValueType tag { get { return JsonValueType.Boolean; } }
		public override bool isBoolean { get { return true; } }
		public override Enumerator GetEnumerator() { return new Enumerator(); }

		public override string value
		{
			get { return _data.ToString(); }
			set
			{
				bool v;
				// Text other than true or false, in any letter case, leaves the value unchanged.
				if (bool.TryParse(value, out v)) _data = v;
			}
		}

		public override bool AsBool { get { return _data; } set { _data = value; } }
		/// <summary>
		/// Any non-zero value, NaN included, reads as true.
		/// </summary>
		public override double AsDouble { get { return _data ? 1 : 0; } set { _data = value != 0; } }

		internal override void WriteToStringBuilder(StringBuilder sb, int indent, int indentInc, JsonTextMode mode)
		{
			sb.Append(_data ? "true" : "false");
		}

		internal override void WriteToStream(IJsonWriteStream stream, int indent, int indentInc, JsonTextMode mode)
		{
			stream.Write(_data ? "true" : "false");
		}

		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			// Equal to a raw bool as well as to another JsonBool.
			if (obj is bool) return _data == (bool)obj;
			var b = obj as JsonBool;
			return b != null && b._data == _data;
		}

		public override int GetHashCode() { return _data.GetHashCode(); }
	}

	public class JsonNull : JsonNode
	{
		public static readonly JsonNull instance = new JsonNull();

		/// <summary>
		/// The private constructor keeps one shared instance, which stands for every null stored by
		/// the containers.
		/// </summary>
		private JsonNull() { }

		public override JsonValueType tag { get { return JsonValueType.NullValue; } }
		public override bool isNull { get { return true; } }
		public override Enumerator GetEnumerator() { return new Enumerator(); }

		/// <summary>
		/// Setters ignore their input, so the value stays null.
		/// </summary>
		public override string value { get { return "null"; } set { } }
		public override bool AsBool { get { return false; } set { } }
		public override double AsDouble { get { return 0; } set { } }

		internal override void WriteToStringBuilder(StringBuilder sb, int indent, int indentInc, JsonTextMode mode)
		{
			sb.Append("null");
		}

		internal override void WriteToStream(IJsonWriteStream stream, int indent, int indentInc, JsonTextMode mode)
		{
			stream.Write("null");
		}

		public override bool Equals(object obj)
		{
			// Also equal to a plain null reference, which matches the containers storing this
			// instance in place of null.
			return obj == null || obj is JsonNull;
		}

		public override int GetHashCode() { return 0; }
	}
}
