/*
 * Adapts the JSON node Enumerator of key and node pairs for different kinds of iteration.
 * ValueEnumerator and KeyEnumerator wrap that Enumerator, built from a list or dictionary
 * enumerator, and expose only the Value or the Key of the current pair. LinqEnumerator wraps the
 * same Enumerator in the standard IEnumerator and IEnumerable interfaces so LINQ can consume a
 * node's pairs.
 */
using System.Collections;
using System.Collections.Generic;
using pure.utils.memory;

namespace pure.utils.json
{
	public struct ValueEnumerator
	{
		Enumerator _enumerator;
		public JsonNode Current { get { return _enumerator.Current.Value; } }
		public ValueEnumerator(List<JsonNode>.Enumerator aArrayEnum) : this(new Enumerator(aArrayEnum)) { }
		public ValueEnumerator(Dictionary<string, JsonNode>.Enumerator aDictEnum) : this(new Enumerator(aDictEnum)) { }
		public ValueEnumerator(Enumerator aEnumerator) { _enumerator = aEnumerator; }

		public bool MoveNext() { return _enumerator.MoveNext(); }
		/// <summary>
		/// Returning itself lets a foreach statement iterate this value directly, with no separate
		/// enumerable type.
		/// </summary>
		public ValueEnumerator GetEnumerator() { return this; }
	}

	public struct KeyEnumerator
	{
		Enumerator _enumerator;
		public JsonNode Current { get { return _enumerator.Current.Key; } }
		public KeyEnumerator(List<JsonNode>.Enumerator aArrayEnum) : this(new Enumerator(aArrayEnum)) { }
		public KeyEnumerator(Dictionary<string, JsonNode>.Enumerator aDictEnum) : this(new Enumerator(aDictEnum)) { }
		public KeyEnumerator(Enumerator aEnumerator) { _enumerator = aEnumerator; }

		public bool MoveNext() { return _enumerator.MoveNext(); }
		public KeyEnumerator GetEnumerator() { return this; }
	}

	public class LinqEnumerator : IEnumerator<KeyValuePair<string, JsonNode>>, IEnumerable<KeyValuePair<string, JsonNode>>
	{
		JsonNode _node;
		Enumerator _enumerator;
		/// <summary>
		/// A null node leaves _enumerator at its default value, and MoveNext then delegates to that
		/// default Enumerator.
		/// </summary>
		internal LinqEnumerator(JsonNode aNode)
		{
			_node = aNode;
			if (_node != null)
				_enumerator = _node.GetEnumerator();
		}
		public KeyValuePair<string, JsonNode> Current { get { return _enumerator.Current; } }
		object IEnumerator.Current { get { return _enumerator.Current; } }

		public bool MoveNext() { return _enumerator.MoveNext(); }

		public void Dispose()
		{
			_node = null;
			// Drops the node and resets the enumerator, so a later Reset leaves the enumerator at
			// its default because _node is null.
			_enumerator = new Enumerator();
		}

		public IEnumerator<KeyValuePair<string, JsonNode>> GetEnumerator()
		{
			// Each call builds a new LinqEnumerator over the same node, so every enumeration
			// starts at the beginning whatever position this instance has reached.
			return new LinqEnumerator(_node);
		}

		public void Reset()
		{
			if (_node != null)
				_enumerator = _node.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new LinqEnumerator(_node);
		}
	}
}
