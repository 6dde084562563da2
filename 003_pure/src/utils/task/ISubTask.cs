/*
 * Step contract over a context passed by ref, so changes the steps make persist in the caller's
 * value.
 */
namespace pure.utils.task
{
	public interface ISubTask <T>
	{
		void Enter( ref T ctx );
		bool MoveNext( ref T ctx );
	}
}
