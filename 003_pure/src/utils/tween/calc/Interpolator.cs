/*
 * Base contract for each tweened type: combining two values and blending between them by time.
 */
namespace pure.utils.tween.calc
{
    public abstract class Interpolator<T>
    {
        public abstract T Add(T lhs, T rhs);

        public abstract T Interpolate(T startValue, T endValue, float time);
    }
}
