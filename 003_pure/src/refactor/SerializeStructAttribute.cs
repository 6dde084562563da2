/*
 * Marker attribute with no data, usable only on struct types.
 */
using System;
/***
 * 序列化结构体属性
 */
namespace pure.refactor
{
    [AttributeUsage(AttributeTargets.Struct)]
    public class SerializeStructAttribute: Attribute
    {
        public SerializeStructAttribute() { }
    }
}
