/*
 * Holds one JSON string value as raw text and writes it in quotes, escaped, to either a
 * StringBuilder or a stream. It compares equal to plain strings and to other JsonString nodes with
 * the same text.
 */
using System.Text;

namespace pure.utils.json {
public partial class JsonString : JsonNode {
    private string _data;
    public override JsonValueType tag { get { return JsonValueType.String; } }

    public override string value { get { return _data; } set { _data = value; } }

    public override bool isString { get { return true; } }

    internal JsonString (string s) { _data = s; }

    /// <summary>
    /// A string has no children, so it returns a default, empty enumerator.
    /// </summary>
    public override Enumerator GetEnumerator () { return new Enumerator (); }

    internal override void WriteToStringBuilder (StringBuilder sb, int indent, int indentInc, JsonTextMode mode) {
        sb.Append ('\"').Append (Escape (_data)).Append ('\"');
    }

    internal override void WriteToStream (IJsonWriteStream stream, int indent, int indentInc, JsonTextMode mode) {
        stream.Write ('\"').Write (Escape (_data)).Write ('\"');
    }

    public override bool Equals (object a) {
        // Equality with a plain string compares the text.
        if (base.Equals (a)) return true;
        string str = a as string;
        if (str != null) return _data == str;
        JsonString other = a as JsonString;
        if (other != null) return _data == other._data;
        return false;
    }

    /// <summary>
    /// Hashing the raw text keeps the hash consistent with equality to both plain strings and other
    /// JsonString nodes; a null _data makes this throw.
    /// </summary>
    public override int GetHashCode () { return _data.GetHashCode (); }
}
}
