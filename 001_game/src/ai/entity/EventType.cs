/*
 * Two-value enum, MouseEvent 0 and TargetEvent 1.
 */
using pure.lua;
using pure.utils.input;
using XLua;

namespace game.ai.entity
{
	public enum EventType
	{
		MouseEvent,
		TargetEvent
	}
}
