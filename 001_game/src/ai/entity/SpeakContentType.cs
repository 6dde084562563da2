/*
 * Sequential enum from QuestTitle 0 to PanelContent 3; each member has a Description label.
 */
using System.ComponentModel;
using pure.lua;
using XLua;

namespace game.ai.entity
{
	public enum SpeakContentType
	{
		[Description("咨询名称")]
		QuestTitle,

		[Description("咨询内容")]
		QuestContent,
		
		[Description("气泡内容")]
		BubbleContent,
		
		[Description("面板内容")]
		PanelContent
	}
}
