/*
 * Maps each value type to a shared default interpolator. The static constructor fills the map once
 * with the int, float, Rect, Color and vector interpolators, and Get<T> looks up typeof(T) and
 * casts the result.
 */
namespace pure.utils.tween.calc
{
    using System;
    using System.Collections.Generic;

    public static class InterpolatorFactory
    {
        /// <summary>
        /// Values are stored as object because each is an Interpolator of a different T; Register
        /// keys each one by its own T, so the cast in Get&lt;T&gt; holds.
        /// </summary>
        private static readonly Dictionary<Type, object> factory;

        static InterpolatorFactory()
        {
            factory = new Dictionary<Type, object>();
            Register(IntInterpolator.instance);
            Register(FloatInterpolator.instance);
            Register(RectInterpolator.instance);
            Register(ColorInterpolator.instance);
            Register(Vector2Interpolator.instance);
            Register(Vector3Interpolator.instance);
            Register(Vector4Interpolator.instance);
        }

        public static Interpolator<T> Get<T>()
        {
            var value = Get(typeof(T), true);
            return (Interpolator<T>)value;
        }

        public static object Get(Type type, bool throwOnNotFound)
        {
            if (type == null)
                throw new ArgumentNullException("", "You must provide a System Type value");
            object value;
            // With throwOnNotFound false, a missing type returns null instead of throwing.
            if (!factory.TryGetValue(type, out value) & throwOnNotFound)
            {
                throw new KeyNotFoundException("There is no default interpolator defined for type '" + type.Name + "'");
            }

            return value;
        }

        public static void Register<T>(Interpolator<T> interpolator)
        {
            // Dictionary.Add throws on a second registration for the same type, including any of
            // the built-in ones.
            factory.Add(typeof(T), interpolator);
        }
    }
}
