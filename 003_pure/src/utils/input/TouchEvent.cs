/*
 * Gives a named event type that carries a TouchInfo payload, with no members beyond SimpleEvent's.
 */
using pure.utils.events;

namespace pure.utils.input
{
	public class TouchEvent : SimpleEvent<TouchInfo>
	{
	}
}
