/*
 * Keeps a static name-to-Color table, seeded with ten of Unity's built-in colors and open to
 * additions, and converts between Colors and hex strings in RRGGBBAA order. Lookups use the
 * dictionary's default case-sensitive comparison.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game.ui
{
    public static class TextColor
    {
        private static readonly Dictionary<string, Color> colorPool;

        static TextColor()
        {
            colorPool = new Dictionary<string, Color>();
            colorPool.Add("white", Color.white);
            colorPool.Add("red", Color.red);
            colorPool.Add("blue", Color.blue);
            colorPool.Add("clear", Color.clear);
            colorPool.Add("cyan", Color.cyan);
            colorPool.Add("green", Color.green);
            colorPool.Add("magenta", Color.magenta);
            colorPool.Add("yellow", Color.yellow);
            colorPool.Add("gray", Color.gray);
            colorPool.Add("black", Color.black);
        }

        /// <summary>
        /// Adds a new name or overwrites an existing one, including the seeded entries.
        /// </summary>
        public static void SetColor(string name, Color color)
        {
            if (colorPool.ContainsKey(name))
            {
                colorPool[name] = color;
            }
            else
            {
                colorPool.Add(name, color);
            }
        }

        public static bool TryGetColor(string name, out Color color)
        {
            if (colorPool.TryGetValue(name, out color))
            {
                return true;
            }

            // A miss reports false and black.
            color = Color.black;
            return false;
        }

        public static bool TryHexToColor(string hex, out Color color)
        {
            if (string.IsNullOrEmpty(hex))
            {
                color = Color.black;
                return false;
            }

            if (hex.StartsWith("#"))
            {
                hex = hex.Substring(1, hex.Length - 1);
            }
            else if (hex.StartsWith("0x"))
            {
                hex = hex.Substring(2, hex.Length - 2);
            }

            // Digits are read as RRGGBBAA. Example: "#FF000080" gives r 1, g 0, b 0 and a 128/255,
            // about 0.5. A six-digit value such as "FF0000" reads as 0x00FF0000, giving g 1 and a
            // 0. Input that fails to parse or exceeds 32 bits returns false with black.
            if (uint.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out var rgba))
            {
                color = new Color
                {
                    r = ((rgba >> 24) & 0xFF) / 255f,
                    g = ((rgba >> 16) & 0xFF) / 255f,
                    b = ((rgba >> 8) & 0xFF) / 255f,
                    a = ((rgba) & 0xFF) / 255f
                };
                return true;
            }

            color = Color.black;
            return false;
        }

        public static string Color2Hex(Color color)
        {
            // Each channel is multiplied by 255 and truncated. Example: (1, 0.5, 0, 1) gives 255,
            // 127, 0, 255 and "#ff7f00ff" in lowercase.
            var rgba = ((uint)(color.r * 255) << 24) | ((uint)(color.g * 255) << 16) | ((uint)(color.b * 255) << 8)
                      | ((uint)(color.a * 255));
            return "#"+string.Format("{0:x8}",rgba);
        }
    }
}
