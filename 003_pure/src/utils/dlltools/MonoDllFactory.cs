/*
 * Maps string keys to Type objects in a single static dictionary shared by the whole process. The
 * first registration for a key wins, and lookups for unknown keys return null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace pure.utils.dlltools
{
    public static class MonoDllFactory
    {
        private static Dictionary<string, Type> monoFactory = new Dictionary<string, Type>();

        /// <summary>
        /// 进行注册，防止重复注册
        /// </summary>
        public static void Register(string key, Type t)
        {
            // A later registration under an existing key is ignored, so the first type stays
            // bound.
            if (!monoFactory.ContainsKey(key))
            {
                monoFactory.Add(key, t);
            }
        }

        /// <summary>
        /// Constrains the type to UnityEngine.Object subclasses, then defers to the non-generic
        /// overload.
        /// </summary>
        public static void Register<T>(string key) where T : UnityEngine.Object
        {
            Register(key, typeof(T));
        }

        /// <summary>
        /// 获取类型
        /// </summary>
        public static Type GetType(string key)
        {
            // Returns null rather than throwing when the key is absent, so callers must check the
            // result.
            if (monoFactory.TryGetValue(key, out Type t)) return t;

            return null;
        }
    }
}
