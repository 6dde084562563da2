/*
 * Attribute for fields or properties edited through a custom layer editor, carrying an optional
 * label that defaults to empty.
 */
using System;
using UnityEngine;

/****************************
 * 自定义增强的层次编辑器
 */
namespace pure.refactor
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class LayerTypeAttribute : PropertyAttribute
    {
        public string label { get; }
        public LayerTypeAttribute() : this(string.Empty) { }
        public LayerTypeAttribute(string l)
        {
            this.label  = l;
        }
    }
}
