/*
 * Unity asset holding shared configuration: currency themes, color palette entries, property
 * definitions and a few numeric tuning values. Init hands each array to its static registry and
 * sets itself as GameTicker.config. The remaining methods search colorPlatters linearly by key or
 * build name lists from it.
 */
using pure.database;
using pure.lua;
using pure.ticker;
using pure.utils.color;
using u3d = UnityEngine;

#pragma warning disable 279
#pragma warning disable 0162

namespace pure.database
{
    public abstract class ConfigureData_Dll : u3d.ScriptableObject
    {
        public ProtoVerion_Dll protoVer;

        public CurrencyTheme[] resourceTheme;
        public ColorPlatter[] colorPlatters;
        public PropertyData[] properties;

        const string PATH = "Assets/Res/Data/Source/Config/ConfigData.asset";

        public bool showColor;
        public bool showCurrency;
        public bool showProperty;

        /// <summary>
        /// CurrencyTheme and PropertyData clear their tables first, so a second Init replaces their
        /// data rather than merging it.
        /// </summary>
        public void Init()
        {
            CurrencyTheme.Init(resourceTheme);
            ColorUtils.InitPlatters(colorPlatters);
            PropertyData.Init(properties);
            GameTicker.config = this;
        }

        /// <summary>
        /// Returns the position of the first entry with this key, or -1; with duplicate keys the
        /// later entries are never found.
        /// </summary>
        public int IndexOf(string key)
        {
            for (int i = 0; i < colorPlatters.Length; i++)
            {
                if (colorPlatters[i].key == key)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// An unknown key falls back to white rather than failing.
        /// </summary>
        public u3d.Color GetColor(string key)
        {
            for (int i = 0; i < colorPlatters.Length; i++)
            {
                if (colorPlatters[i].key == key)
                {
                    return colorPlatters[i].color;
                }
            }
            return u3d.Color.white;
        }

        public string[] GetNames()
        {
            var resArr = new string[colorPlatters.Length];
            for (int i = 0; i < colorPlatters.Length; i++)
            {
                resArr[i] = colorPlatters[i].name;
            }
            return resArr;
        }

        public ColorPlatter FindPlatter(string key)
        {
            for (int i = 0; i < colorPlatters.Length; i++)
            {
                if (colorPlatters[i].key == key)
                {
                    return colorPlatters[i];
                }
            }
            return null;
        }

        /// <summary>
        /// A null colorPlatters yields an empty array. Otherwise each entry's name becomes one
        /// GUIContent in the same order, matching the positions IndexOf returns.
        /// </summary>
        public u3d.GUIContent[] GetContents()
        {
            if (colorPlatters == null)
            {
                return new u3d.GUIContent[] { };
            }
            var resArr = new u3d.GUIContent[colorPlatters.Length];
            for (int i = 0; i < colorPlatters.Length; i++)
            {
                resArr[i] = new u3d.GUIContent(colorPlatters[i].name);
            }
            return resArr;
        }

        public float moveSmooth = 0.06f;
        public float maxSpeed = 100;

        public float bulletSmooth = 0.06f;
        public float bulletMaxSpeed = 300;
        public int logicFrameRate = 100;
    }
}
#pragma warning restore 279
#pragma warning restore 0162
