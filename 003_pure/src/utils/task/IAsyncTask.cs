/*
 * A task that runs synchronously or asynchronously and exposes a completion flag and an
 * elapsed-time printing switch.
 */
namespace pure.utils.task
{
	public interface IAsyncTask
	{
		bool printElapseTime { get; set; }
		bool complete { get; }

		void RunAsync();
		void Run();
	}
}
