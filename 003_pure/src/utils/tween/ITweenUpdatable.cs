/*
 * A tween that is ticked by Update and reports its TweenState.
 */
namespace pure.utils.tween
{
	public interface ITweenUpdatable
	{
		TweenState state { get; }

		void Update();
	}
}
