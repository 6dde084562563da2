/*
 * Field attribute that limits a field to a base type and a list of allowed types, with an optional
 * label.
 */
using System;
using UnityEngine;
/***
 * 类型限制显示属性
 */
namespace pure.refactor
{
    [AttributeUsage(AttributeTargets.Field)]
    public class TypeLimiteAttribute : PropertyAttribute
    {
        public Type baseType { get;  }
        public Type[] limites { get; }
        public string label { get; }

        /// <summary>
        /// With only a base type, the allowed list holds just that type: typeof(X) gives limites
        /// {X} and an empty label.
        /// </summary>
        public TypeLimiteAttribute(Type type): this(type,new Type[] {type},string.Empty){ }
        public TypeLimiteAttribute(Type type,Type[] limteTypes) : this(type,limteTypes,string.Empty) { }
        public TypeLimiteAttribute(Type type,Type[] limteTypes,string title)
        {
            baseType    = type;
            limites     = limteTypes;
            label       = title;
        }
    }
}
