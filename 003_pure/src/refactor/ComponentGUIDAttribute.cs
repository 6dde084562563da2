/*
 * Field attribute for a global object index, holding a long or string mode and a canReset flag
 * that starts true.
 */
using UnityEngine;
using System;
/***
 * 全局对象索引字段.
 */
namespace pure.refactor
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ComponentGUIDAttribute : PropertyAttribute
    {
        /// <summary>
        /// Defaults to Mode.Long, the enum's zero value.
        /// </summary>
        public ComponentGUIDAttribute() : this(Mode.Long) { }
        public ComponentGUIDAttribute(Mode m) {
            mode = m;
        }

        public ComponentGUIDAttribute.Mode mode { get;  }
        public enum Mode
        {
            Long = 0,
            String
        }

        public bool canReset = true;
    }
}
