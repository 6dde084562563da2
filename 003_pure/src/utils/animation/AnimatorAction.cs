/*
 * Enums for animator action, body part and target. Target members carry Description attributes as
 * display labels.
 */
using System.ComponentModel;

namespace pure.utils.animation
{
	public enum AnimatorActionType
	{
		Play = 0x0,
		Set = 0x1
	}

	public enum AnimatorPart
	{
		Body,
		Bone
	}

	public enum AnimatorTarget
	{
		[Description("自身")]
		Self,
		[Description("主目标")]
		Target,
		[Description("当前目标")]
		CurrentTarget
	}
}
