/*
 * Marker attribute with no data, for fields or properties that hold localized images.
 */
using System;
using UnityEngine;

/***
 * 多语言图片
 */
namespace pure.refactor
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class LangImageAttribute : PropertyAttribute
    {
        public LangImageAttribute() { }
    }
}
