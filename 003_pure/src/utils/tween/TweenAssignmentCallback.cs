/*
 * Receives each new tween value. It is contravariant, so a handler for a base type also fits.
 */
namespace pure.utils.tween
{
	public delegate void TweenAssignmentCallback<in T>( T currentValue );
}
