/*
 * Attribute for enum fields or properties that carries a label to show in place of the value's
 * field name; the label defaults to empty.
 */
using System;
using UnityEngine;
/*******************
 * 枚举类型用以描述(改写枚举字段字符串)
 */
namespace pure.refactor
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class EnumDescriptorAttribute : PropertyAttribute
	{
        public string label { get; }
        
        public EnumDescriptorAttribute() : this(string.Empty) { }
        public EnumDescriptorAttribute(string title)
        {
            label = title;
        }
    }
}
