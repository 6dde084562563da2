/*
 * Supplies the current value on demand. It is covariant in T.
 */
namespace pure.utils.tween
{
	public delegate T TweenSycnCallback<out T>();
}
