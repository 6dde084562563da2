/*
 * Attribute giving a field or property a read-only display label and tooltip. The single-argument
 * constructor sets tips to an empty string rather than leaving it null, so both properties are
 * always set.
 */
using System;
using UnityEngine;
/*************************
 * 字段描述
 */
namespace pure.refactor
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class PropertyDescriptorAttribute : PropertyAttribute
	{
        public string label { get; }
        public string tips { get;  }

        public PropertyDescriptorAttribute(string chn)
        {
            this.label  = chn;
            this.tips   = string.Empty;
        }

        public PropertyDescriptorAttribute(string chn,string t) {
            this.label = chn;
            this.tips  = t;
        }
	}
}
