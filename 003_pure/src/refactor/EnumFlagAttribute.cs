/*
 * Marks an enum field or property for flag-style display with an optional label; the parameterless
 * constructor leaves it empty.
 */
using System;
using UnityEngine;

/**
 * 枚举标记
 * @remark 在显示的时候 枚举设计成2的指数增长
 */

namespace pure.refactor
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class EnumFlagAttribute : PropertyAttribute
	{
        public string label { get; }

		public EnumFlagAttribute() : this(string.Empty){ }
        public EnumFlagAttribute(string desc) {
            label = desc;
        }
	}
}
