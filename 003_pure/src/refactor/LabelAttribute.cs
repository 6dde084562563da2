/*
 * Field attribute holding readonly display text and tooltip text; the one-argument constructor
 * forwards with an empty tooltip.
 */
using System;
using UnityEngine;

/***
 * 注释.
 */

namespace pure.refactor
{
    [AttributeUsage(AttributeTargets.Field)]
    public class LabelAttribute : PropertyAttribute
    {
        public readonly string content;
        public readonly string tips;

        public LabelAttribute(string str,string tip)
        {
            this.content    = str;
            this.tips       = tip;
        }
        public LabelAttribute(string str):this(str,string.Empty) { }
    }
}
