/*
 * An attribute carrying an optional key name, which is empty when the attribute is constructed
 * without arguments.
 */
using System;
using XLua;
namespace pure.lua
{
    public class LuaNameSpaceAttribute : Attribute
    {
        public string keyName { get; private set; }
        public LuaNameSpaceAttribute() : this(string.Empty)
        {
        }

        public LuaNameSpaceAttribute(string name)
        {
            keyName = name;
        }
    }
}
