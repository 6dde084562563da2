/*
 * Field attribute that carries a file extension, an optional type and an optional label for a
 * custom drawer to match on. The shorter constructors all forward to the full one.
 */
using UnityEngine;
using System;
/**
 * 资源填充相关的属性类型.
 * 以备显式地匹配相应的自定义绘制回调的情形.
 */

namespace pure.refactor
{
    [AttributeUsage(AttributeTargets.Field)]
    public class AssetAttribute : PropertyAttribute
    {
        public AssetAttribute(string @extension): this(null, @extension, string.Empty) {}
        public AssetAttribute(Type t, string @extension): this(t, @extension, string.Empty) {}
        public AssetAttribute(string @extension, string labelName) : this(null, @extension, labelName) { }
        /// <summary>
        /// When omitted, the type is left null and the label is set to an empty string; the
        /// extension is stored unchecked.
        /// </summary>
        public AssetAttribute(Type t, string @extension, string labelName) {
            type = t;
            ext = @extension;
            label = labelName;
        }

        /***************************************************
	         *  成员属性
	         ***************************************************/
        public string ext { get; }
        public string label { get; }
        public Type type { get; }
    }
}
