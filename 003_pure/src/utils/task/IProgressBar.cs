/*
 * A progress display that tracks IProgressable units as they start, are added, are removed or
 * fail, with phase, update, clear and dispose calls.
 */
namespace pure.utils.task
{
	public interface IProgressBar
	{
		bool visible { get; set; }
		void Start( IProgressable unit );
		void Add( IProgressable unit );
		void Remove( IProgressable unit );
		void Error( IProgressable unit );
		void Error( string message );

		void Update();

		void SetPhase( int phase );
		void Clear();

		void Dispose();
	}
}
