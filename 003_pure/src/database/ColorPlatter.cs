/*
 * Serializable palette entry that links a key and display name to a color. Init pushes the color
 * that ColorUtils has for the key into a value field, but only while the application is playing.
 */
using System;
using u3d = UnityEngine;
using pure.ui;
using pure.utils.color;

#pragma warning disable 0162

namespace pure.database
{
    [Serializable]
    public class ColorPlatter
    {
        public string key;
        public string name;

        internal string hexColor;
        public u3d.Color color = u3d.Color.white;

        public void Init(IValueField<u3d.Color> comp)
        {
            if (u3d.Application.isPlaying && ColorUtils.TryGetColor(key,out var color))
            {
                comp.SetValue(color);
            }
        }
    }
}
