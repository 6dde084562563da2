/*
 * Extension helpers for lists and arrays: in-place shuffling and reversal, array growth in fixed
 * steps, in-place filtered removal, a Cartesian product of lists, array concatenation, and
 * element-type widening into new arrays. The methods share no state. Resize with a step relies on
 * Increment to pick a capacity above the target.
 */
using System;
using System.Collections.Generic;
using u3d = UnityEngine;

namespace pure.database
{
    public static class ArrayUtils
    {
        #region  random

        /// <summary>
        /// 洗牌算法
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            int count = list.Count;
            for (int i = 0, total = count; i < total; i++)
            {
                // Unity's integer Random.Range excludes its maximum, so ro lies in [i, count - 1].
                // Each slot is swapped with itself or a later one, in a forward Fisher–Yates pass.
                var ro = u3d.Random.Range(i, count);
                T temp = list[i];
                list[i] = list[ro];
                list[ro] = temp;
            }
        }

        /// <summary>
        /// 洗牌算法
        /// </summary>
        public static void Shuffle<T>(this IList<T> list, Random random)
        {
            int count = list.Count;
            for (int i = 0, total = count; i < total; i++)
            {
                // NextDouble lies in [0, 1), so the product truncates to 0..count - i - 1 and ro
                // stays inside the list.
                var ro = i + (int)((count - i) * random.NextDouble());
                T temp = list[i];
                list[i] = list[ro];
                list[ro] = temp;
            }
        }


        /// <summary> 逆向 </summary>
        public static void Reverse<T>(this IList<T> list)
        {
            var count = list.Count;
            if (count > 1)
            {
                // Swaps mirror pairs up to the midpoint; with an odd count the middle item stays
                // put.
                for (int i = 0, len = count / 2; i < len; i++)
                {
                    var ro = count - i - 1;
                    var temp = list[i];
                    list[i] = list[ro];
                    list[ro] = temp;
                }
            }
        }
        #endregion

        #region 数组扩容

        /// <summary>
        /// Copies the first length items into rhs, then clears all of lhs, and returns rhs.
        /// </summary>
        internal static T[] Move<T>(this T[] lhs, T[] rhs, int length)
        {
            Array.Copy(lhs, 0, rhs, 0, length);
            Array.Clear(lhs, 0, lhs.Length);
            return rhs;
        }

        /// <summary>
        /// 动态扩展容器
        /// </summary>
        internal static T[] Resize<T>(this T[] array, int length)
        {
            T[] destinationArray = new T[length];
            // Copies only as many items as fit, so shrinking drops the tail.
            int copyLength = Math.Min(array.Length, length);
            Array.Copy(array, 0, destinationArray, 0, copyLength);
            return destinationArray;
        }


        /// <summary>
        /// 逐步扩展容器
        /// </summary>
        internal static T[] Resize<T>(this T[] array, int to, int step)
        {
            int cap = array.Length;
            // A capacity strictly above to is already enough, and the same array comes back.
            if (cap > to)
            {
                return array;
            }
            cap = Increment(cap, to, step);
            return array.Resize(cap);
        }

        internal static int Increment(this int size, int to, int step)
        {
            // Adds the fewest whole steps that make size exceed to. For size 8, to 20 and step 4,
            // ceil(13 / 4) = 4 steps, giving 24.
            int count = (int)Math.Ceiling((double)(to + 1 - size) / step);
            size += count * step;
            return size;
        }
        #endregion

        #region 元素移除

        public interface ICheck<in T>
        {
            bool Check(T v);
        }

        /// <summary>
        /// 满足条件就移除
        /// </summary>
        /// <returns>移除元素个数</returns>
        public static int RemoveOn<T, TCheck>(this List<T> list, TCheck checker) where TCheck : ICheck<T>
        {
            // Compacts the list in place in one pass, keeping survivors in order. The first loop
            // finds the first match; then rIdx skips matches while wIdx receives the kept items,
            // and the leftover tail is cut with one RemoveRange. Returns 0 without touching the
            // list when nothing matches.
            int count = list.Count;
            int wIdx = 0;
            for (; wIdx < count; wIdx++)
            {
                var t = list[wIdx];
                if (checker.Check(t))
                {
                    break;
                }
            }

            if (wIdx >= count)
            {
                return 0;
            }
            int rIdx = wIdx + 1;
            while (rIdx < count)
            {
                var t = list[rIdx];
                if (checker.Check(t))
                {
                    rIdx++;
                    continue;
                }

                if (rIdx < count)
                {
                    list[wIdx++] = list[rIdx++];
                }
            }

            var del = count - wIdx;
            list.RemoveRange(wIdx, del);
            return del;
        }


        #endregion

        #region 列表笛卡尔积
        static List<T> clone<T>(this List<T> a)
        {
            List<T> t = new List<T>();
            t.AddRange(a);
            return t;
        }

        /// <summary>
        /// Recursion depth is the layer. Each branch clones the partial tuple before adding to it,
        /// so sibling branches never share a list. An empty layer is skipped rather than emptying
        /// the product: [[a, b], [], [c]] yields [a, c] and [b, c].
        /// </summary>
        static void descartes<T>(List<List<T>> list, List<List<T>> res, int layer, List<T> temp)
        {
            int count = list.Count;
            if (layer < count - 1)
            {
                List<T> cur = list[layer];
                if (cur.Count == 0)
                    descartes(list, res, layer + 1, temp);
                else
                {
                    for (int i = 0; i < cur.Count; i++)
                    {
                        List<T> ll = clone(temp);
                        ll.Add(cur[i]);
                        descartes<T>(list, res, layer + 1, ll);
                    }
                }
            }
            else if (layer == count - 1)
            {
                List<T> cur = list[layer];
                if (cur.Count == 0)
                {
                    res.Add(clone(temp));
                }
                else
                {
                    for (int i = 0; i < cur.Count; i++)
                    {
                        List<T> ll = clone(temp);
                        ll.Add(cur[i]);
                        res.Add(ll);
                    }
                }
            }
        }

        /// <summary>
        /// An empty source yields an empty result, since neither branch of descartes matches layer
        /// 0.
        /// </summary>
        public static List<List<T>> Descartes<T>(List<List<T>> source)
        {
            List<List<T>> ret = new List<List<T>>();
            descartes(source, ret, 0, new List<T>());
            return ret;
        }
        #endregion

        /// <summary>
        /// 3.0方法不改变a 产生新的数组
        /// 合并两个数组
        /// </summary>
        public static T[] Join<T>(this T[] a, T[] b)
        {
            T[] arr = new T[a.Length + b.Length];
            int index = 0;
            foreach (T i in a)
            {
                arr[index++] = i;
            }
            foreach (T i in b)
            {
                arr[index++] = i;
            }
            return arr;
        }

        public static T2[] Transfer<T1, T2>(this IList<T1> src) where T1 : T2
        {
            // A null or empty source returns ZeroBuffer<T2>.Buffer instead of a fresh array.
            // Otherwise each item is copied into a new array of the wider type T2.
            if (src == null || src.Count == 0)
            {
                return ZeroBuffer<T2>.Buffer;
            }
            var arr = new T2[src.Count];
            for (int i = 0; i < src.Count; i++)
            {
                arr[i] = src[i];
            }
            return arr;
        }

        /// <summary>
        /// Works like the IList overload, but fills the array in enumeration order.
        /// </summary>
        public static T2[] Transfer<T1, T2>(this ICollection<T1> src) where T1 : T2
        {
            if (src == null || src.Count == 0)
            {
                return ZeroBuffer<T2>.Buffer;
            }

            var arr = new T2[src.Count];
            var i = 0;
            foreach (var s in src)
            {
                arr[i++] = s;
            }
            return arr;
        }
    }
}
