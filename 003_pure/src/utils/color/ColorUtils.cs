using System.Collections.Generic;
using System.Globalization;
using pure.database;
using UnityEngine;

namespace pure.utils.color
{
    /// <summary>
    /// Colour text in the HTML form "#RRGGBB" or "#RRGGBBAA", 32-bit RGBA numbers, and the named
    /// colours of the config's palette.
    /// </summary>
    public static class ColorUtils
    {
        private static readonly Dictionary<string, Color> s_platters = new Dictionary<string, Color>();

        public static void InitPlatters(ColorPlatter[] platters)
        {
            s_platters.Clear();
            if (platters == null) return;
            foreach (var p in platters)
            {
                if (p == null || string.IsNullOrEmpty(p.key)) continue;
                s_platters[p.key] = p.color;
            }
        }

        public static bool TryGetColor(string key, out Color color)
        {
            if (string.IsNullOrEmpty(key))
            {
                color = Color.white;
                return false;
            }

            return s_platters.TryGetValue(key, out color);
        }

        /// <summary>
        /// The two colours multiplied channel by channel, as tints combine.
        /// </summary>
        public static Color Mix(Color a, Color b)
        {
            return new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a);
        }

        /// <summary>
        /// "#RRGGBB" or "#RRGGBBAA" (the # may be left out); text that is not a colour gives white.
        /// </summary>
        public static Color Html2Color(string html)
        {
            return StringToColor(html);
        }

        public static Color StringToColor(string text)
        {
            if (string.IsNullOrEmpty(text)) return Color.white;
            if (text[0] == '#') text = text.Substring(1);
            if (text.Length != 6 && text.Length != 8) return Color.white;
            if (!uint.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v)) return Color.white;
            if (text.Length == 6) v = (v << 8) | 0xff;
            return IntToColor((int)v);
        }

        public static string ColorToString(Color c)
        {
            Color32 c32 = c;
            return $"#{c32.r:X2}{c32.g:X2}{c32.b:X2}{c32.a:X2}";
        }

        /// <summary>
        /// 0xRRGGBBAA.
        /// </summary>
        public static Color IntToColor(int value)
        {
            var v = (uint)value;
            return new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
        }
    }
}
