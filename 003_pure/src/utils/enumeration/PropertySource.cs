/*
 * Enums that choose a property's owner, a comparison operator and a fixed or percent value mode.
 * Description attributes give their display labels.
 */
using System.ComponentModel;

namespace pure.utils.enumeration
{
	public enum PropertySource
	{
		[Description("主角")]
		Host,
		[Description("自身")]
		Self,
		[Description("对象")]
		Target
	}

	public enum ValueCompareType
	{
		[Description("<")]
		Less,
		[Description("<=")]
		LessEqual,
		[Description("==")]
		Equal,
		[Description(">=")]
		GreatEqual,
		[Description(">")]
		Great,
		[Description("!=")]
		NotEqual
	}

	public enum ValueMethod
	{
		Fix,
		Percent
	}
}
