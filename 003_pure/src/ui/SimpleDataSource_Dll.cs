/*
 * Plain serializable containers pairing an optional text with an optional sprite, and a list of
 * such entries. Unity serializes the private backing fields through SerializeField, while the
 * public properties give unchecked read and write access. The constructors leave any part they are
 * not given as null. The list type creates an empty list on construction, so a fresh instance
 * always starts with non-null options.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using XLua;

namespace pure.ui
{
    [Serializable]
    public class ProvideData
    {
        [SerializeField] private string _text;
        [SerializeField] private Sprite _image;

        public string text
        {
            get => _text;
            set => _text = value;
        }

        public Sprite image
        {
            get => _image;
            set => _image = value;
        }

        public ProvideData()
        {
        }

        /// <summary>
        /// The image stays null when only text is given.
        /// </summary>
        public ProvideData(string t)
        {
            text = t;
        }

        /// <summary>
        /// The text stays null when only an image is given.
        /// </summary>
        public ProvideData(Sprite img)
        {
            image = img;
        }

        public ProvideData(string t, Sprite img)
        {
            text = t;
            image = img;
        }
    }

    [Serializable]
    public class ProvideDataList
    {
        [SerializeField] private List<ProvideData> _options;

        public List<ProvideData> options
        {
            get => _options;
            set => _options = value;
        }

        public ProvideDataList()
        {
            // Ensures a fresh instance can be added to without a null check. The setter can still
            // assign null afterwards.
            options = new List<ProvideData>();
        }
    }
}
