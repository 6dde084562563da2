/*
 * Field attribute tying a field to a named sheet. The sheet name is read-only, but the label stays
 * a writable public field and defaults to empty.
 */
using System;
using UnityEngine;

/**
 * 用来标记到xlxs的Sheet
 */
namespace pure.refactor
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ExcelAttribute : PropertyAttribute
    {
        public ExcelAttribute(string name): this(name, string.Empty) { }
        public ExcelAttribute(string name, string title) {
            this.sheet  = name;
            this.label  = title;
        }

        public string sheet { get;  }
        public string label;

    }
}
