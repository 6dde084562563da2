/*
 * Attribute for classes, enums or interfaces that subclasses don't inherit; the parameterless form
 * sets inherit to true.
 */
using System;

namespace pure.lua
{
	/// <summary>
	/// lua 导出注释. {true} 是否导出对应的父类成员.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Interface, Inherited = false)]
	public class LuaExportAttribute : Attribute
	{
		public bool inherit { get; private set; }
		public LuaExportAttribute() : this(true) { }

		public LuaExportAttribute(bool inheritVal)
		{
			inherit = inheritVal;
		}
	}
}
