using UnityEngine;

namespace pure.utils.json
{
    /// <summary>
    /// Engine values as JSON arrays: a vector as [x, y(, z(, w))], a rect as [x, y, width, height].
    /// </summary>
    public abstract partial class JsonNode
    {
        private static JsonArray floats(params float[] values)
        {
            var arr = new JsonArray();
            foreach (var v in values) arr.Add(v);
            return arr;
        }

        private float at(int i)
        {
            var n = this[i];
            return n == null ? 0f : n.AsFloat;
        }

        public static implicit operator JsonNode(Vector2 v) => floats(v.x, v.y);
        public static implicit operator Vector2(JsonNode d) => d == null ? Vector2.zero : new Vector2(d.at(0), d.at(1));

        public static implicit operator JsonNode(Vector3 v) => floats(v.x, v.y, v.z);
        public static implicit operator Vector3(JsonNode d) => d == null ? Vector3.zero : new Vector3(d.at(0), d.at(1), d.at(2));

        public static implicit operator JsonNode(Vector4 v) => floats(v.x, v.y, v.z, v.w);
        public static implicit operator Vector4(JsonNode d) => d == null ? Vector4.zero : new Vector4(d.at(0), d.at(1), d.at(2), d.at(3));

        public static implicit operator JsonNode(Rect r) => floats(r.x, r.y, r.width, r.height);
        public static implicit operator Rect(JsonNode d) => d == null ? Rect.zero : new Rect(d.at(0), d.at(1), d.at(2), d.at(3));
    }
}
