using System;

namespace pure.utils.dlltools
{
	/// <summary>
	/// Names a scene component type for export: name is the monoType written with its data, tags
	/// say which sides read it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class MonoDllAttribute : Attribute
	{
		public readonly string name;
		public readonly MonoDllTags tags;

		public MonoDllAttribute(string name, MonoDllTags tags = MonoDllTags.Client)
		{
			this.name = name;
			this.tags = tags;
		}
	}
}
