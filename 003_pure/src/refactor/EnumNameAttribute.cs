/*
 * Field attribute holding a custom display name for an enum field, fixed at construction.
 */
using System;
using UnityEngine;
/**
 * 定制枚举类字段的显示名称
 */
namespace pure.refactor
{
    [AttributeUsage(AttributeTargets.Field)]
	public class EnumNameAttribute : PropertyAttribute
	{
        public readonly string name;
        public EnumNameAttribute(string n)
        {
            name = n;
        }
	}
}
