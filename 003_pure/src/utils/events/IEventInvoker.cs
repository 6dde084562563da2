/*
 * Base contract shared by the dispatcher interfaces: drop every registered listener.
 */
namespace pure.utils.events
{
	public interface IEventInvoker
	{
		void RemoveAllListeners();
	}
}
