/*
 * Field attribute describing an asset reference. The constructors set the type and label, while
 * extensions, folders and ignorable are public fields that callers set themselves.
 */
using System;
using UnityEngine;

namespace pure.refactor
{
    [AttributeUsage(AttributeTargets.Field)]
    public class AssetPtrAttribute: PropertyAttribute
    {
        /// <summary>
        /// Leaves every field null, or false for ignorable.
        /// </summary>
        public AssetPtrAttribute() { }
        public AssetPtrAttribute(Type type) : this(type, string.Empty) { }
        public AssetPtrAttribute(Type type, string label)
        {
            this.type = type;
            this.label = label;
        }

        public string[] extensions = null;
        public string[] folders = null;
        public string label = null;
        public Type type = null;
        public bool ignorable = false;
    }
}
