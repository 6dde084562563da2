/*
 * Finds and caches, per runtime type, the fields and properties marked with AssetSerializeField.
 * It walks from the type up to Asset and returns base-class members before derived ones.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace pure.assetdb
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class AssetSerializeFieldAttribute : Attribute
    {
        private static readonly Dictionary<Type, MemberInfo[]> cache = new();

        /// <summary>
        /// Suppose Asset marks a and b and a subclass marks c and d. The subclass pass appends d
        /// and c, the Asset pass appends b and a, and the final reverse gives a, b, c, d. Within a
        /// class, members keep the order reflection lists them. The walk stops at Asset, or at the
        /// root if Asset is never reached.
        /// </summary>
        public static MemberInfo[] GetMembers(Type runtime)
        {
            if (cache.TryGetValue(runtime, out var values))
                return values;

            var list = new List<MemberInfo>();
            var orders = new List<MemberInfo>();

            for (var findType = runtime; findType != null; findType = findType.BaseType)
            {
                orders.Clear();
                foreach (var mi in findType.GetMembers(BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Public |
                                                       BindingFlags.Instance))
                {
                    if (mi is not (PropertyInfo or FieldInfo))
                        continue;

                    if (mi.GetCustomAttribute<AssetSerializeFieldAttribute>() != null)
                        orders.Add(mi);
                }

                if (orders.Count > 0)
                {
                    orders.Reverse();
                    list.AddRange(orders);
                }

                if (findType == typeof(Asset))
                    break;
            }

            list.Reverse();
            values = list.ToArray();

            cache.Add(runtime, values);
            return values;
        }
    }
}
