/*
 * Attribute for array fields or properties that are drawn in the inspector as a single row, with
 * an optional label that defaults to empty.
 */
using System;
using UnityEngine;

/***
 * 一种可视化展示在inspector上的数组
 * 以行的形式排布
 */
namespace pure.refactor
{
    [AttributeUsage(AttributeTargets.Property|AttributeTargets.Field)]
    public class HorizontalArrayAttribute : PropertyAttribute
    {
        public string label { get; }
        public HorizontalArrayAttribute() : this(string.Empty) { }
        public HorizontalArrayAttribute(string l) {
            this.label  = l;
        }
    }
}
