/*
 * Converts Unity values, arrays and XML lookups to and from plain strings for text serialization.
 * Vectors and rects are written as colon-separated floats. They are read back through one static
 * scratch array that each read overwrites before its components are copied out. Colors are eight
 * hex digits in alpha, red, green, blue order, and arrays are comma-joined element strings.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace pure.refactor.serialize {
    public static class StringDataTools {
        /// <summary>
        /// Scratch buffer filled by ReadVector; each Read method copies the components it needs
        /// straight away, because the next call overwrites them.
        /// </summary>
        private static readonly float[] datas = new float[4];

        public static bool ReadBool(string value) {
            // Only the exact, case-sensitive "True" gives true; "true", null or anything else
            // gives false.
            return value == "True";
        }

        public static string WriteBool(bool v) {
            return v ? "True" : "False";
        }

        public static Vector2 ReadVector2(string value) {
            ReadVector(value);
            return new Vector2(datas[0], datas[1]);
        }

        public static string WriteVector2(Vector2 v) {
            // Components are formatted with the current culture, and ReadVector parses with the
            // current culture too.
            return v.x + ":" + v.y;
        }

        public static Vector3 ReadVector3(string value) {
            ReadVector(value);
            return new Vector3(datas[0], datas[1], datas[2]);
        }

        public static string WriteVector3(Vector3 v) {
            return v.x + ":" + v.y + ":" + v.z;
        }

        public static Vector4 ReadVector4(string value) {
            ReadVector(value);
            return new Vector4(datas[0], datas[1], datas[2], datas[3]);
        }

        public static string WriteVector4(Vector4 v) {
            return v.x + ":" + v.y + ":" + v.z + ":" + v.w;
        }

        public static Rect ReadRect(string value) {
            ReadVector(value);
            return new Rect(datas[0], datas[1], datas[2], datas[3]);
        }

        public static string WriteRect(Rect v) {
            return v.x + ":" + v.y + ":" + v.width + ":" + v.height;
        }

        private static void ReadVector(string value) {
            // A null value throws here. Missing components and unparsable ones both become 0, and
            // pieces past the fourth are ignored; for example "1:abc" fills 1, 0, 0, 0.
            var strs = value.Split(':');
            var len = strs.Length;
            for (var i = 0; i < 4; i++)
                if (i < len) {
                    if (!float.TryParse(strs[i], out datas[i]))
                        datas[i] = 0;
                }
                else {
                    datas[i] = 0;
                }
        }

        public static string WriteColor(Color v) {
            // Each channel is scaled to 0..255, truncated and packed; opaque red (1,0,0,1) gives
            // alpha ff, red ff, green 00, blue 00, written as "ffff0000".
            return (((int) (v.a * 255)) << 24 | ((int) (v.r * 255)) << 16 | ((int) (v.g * 255)) << 8 | ((int) (v.b * 255))).ToString("x8");
        }

        public static Color ReadColor(string str) {
            // An optional # or 0x prefix is accepted, but Replace removes every occurrence of it,
            // not just the leading one.
            if (str.StartsWith("#"))
                str = str.Replace("#", string.Empty);
            if (str.StartsWith("0x"))
                str = str.Replace("0x", string.Empty);

            // The rest must be hex that fits a uint, or Parse throws. With only six digits the top
            // byte is 0, so "ff0000" reads as red with alpha 0.
            var i = uint.Parse(str, System.Globalization.NumberStyles.HexNumber);
            return new Color {
                a = ((i >> 24) & 0xFF) / 255.0f
                , r = ((i >> 16) & 0xFF) / 255.0f
                , g = ((i >> 8) & 0xFF) / 255.0f
                , b = ((i) & 0xFF) / 255.0f
            };
        }

        /// <summary>
        /// Null or empty input gives an empty array. Otherwise each comma piece goes through
        /// Convert.ChangeType, which throws if a piece cannot become T.
        /// </summary>
        public static T[] ReadArray<T>(string v) {
            if (string.IsNullOrEmpty(v))
                return new T[0];
            var strs = v.Split(',');
            var values = new T[strs.Length];
            for (int i = 0, iEnd = strs.Length; i < iEnd; i++)
                values[i] = (T) Convert.ChangeType(strs[i], typeof(T));
            return values;
        }

        /// <summary>
        /// Same as the generic reader, but the typed array of element is created at runtime and
        /// returned as IList.
        /// </summary>
        public static IList ReadArray(string v, Type element) {
            if (string.IsNullOrEmpty(v))
                return Array.CreateInstance(element, 0);
            var strs = v.Split(',');
            IList list = Array.CreateInstance(element, strs.Length);
            for (int i = 0, iEnd = strs.Length; i < iEnd; i++)
                list[i] = Convert.ChangeType(strs[i], element);
            return list;
        }

        /// <summary>
        /// Joins the elements' string forms with commas and no trailing separator; a null array
        /// gives an empty string, the same as an empty array.
        /// </summary>
        public static string WriteArray(object[] v) {
            if (v == null)
                return string.Empty;
            var sb = new StringBuilder();
            for (int i = 0, iEnd = v.Length; i < iEnd; i++) {
                sb.Append(v[i]);
                if (i != (iEnd - 1))
                    sb.Append(",");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Same joining rule as the object[] overload, for typed arrays.
        /// </summary>
        public static string WriteArray<T>(T[] v) {
            if (v == null)
                return string.Empty;
            var sb = new StringBuilder();
            for (int i = 0, iEnd = v.Length; i < iEnd; i++) {
                sb.Append(v[i]);
                if (i != (iEnd - 1))
                    sb.Append(",");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Same joining rule, reading elements by index up to Count.
        /// </summary>
        public static string WriteArray(IList values) {
            if (values == null)
                return string.Empty;
            var sb = new StringBuilder();
            for (int i = 0, iEnd = values.Count; i < iEnd; i++) {
                sb.Append(values[i]);
                if (i != (iEnd - 1))
                    sb.Append(",");
            }

            return sb.ToString();
        }

        /// <summary>
        /// A missing attribute and an empty one both return an empty string; use the out overload
        /// or XContains to tell them apart.
        /// </summary>
        public static string XAttribute(XElement xml, string property) {
            var av = xml.Attribute(property);
            if (av != null)
                return av.Value;
            return string.Empty;
        }

        public static bool XAttribute(XElement xml, string property, out string val) {
            // val is set before the lookup so it is defined even when the attribute is absent.
            val = string.Empty;
            var av = xml.Attribute(property);
            if (av != null) {
                val = av.Value;
                return true;
            }

            return false;
        }

        public static bool XContains(XElement xml, string property) {
            return xml.Attribute(property) != null;
        }

        /// <summary>
        /// Returns the text of the first child element with that name, or an empty string if there
        /// is none.
        /// </summary>
        public static string XElement(XElement xml, string elementName) {
            var ev = xml.Element(elementName);
            if (ev != null)
                return ev.Value;
            return string.Empty;
        }

        public static void Trimline(this StringBuilder src) {
            // Splitting on both \r and \n turns each CRLF into an empty piece. The whitespace
            // check then drops it along with blank lines. Kept lines keep their indentation and
            // are re-ended with AppendLine's newline.
            var lines = src.ToString().Split('\r', '\n');
            // Clears the builder in place so the caller's own instance ends up holding the result.
            src.Length = 0;
            for (var i = 0; i < lines.Length; i++) {
                var line = lines[i];
                if (!string.IsNullOrEmpty(line.Trim()))
                    src.AppendLine(lines[i]);
            }
        }
    }
}
