/*
 * Draws items from a list without replacement, choosing each by its GetWeight value so that
 * heavier items are more likely. Random copies the source into a pooled scratch list and calls
 * pick repeatedly. pick removes the chosen item from that scratch list, so it cannot come up
 * twice.
 */
using System;
using System.Collections.Generic;
using pure.utils.memory;
using pure.lua;

namespace pure.database
{
    public static class ArrayRandom_ListMode
    {
        static readonly Random random = new Random();

        /// <summary>
        /// 随机选择列表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src">选择的列表</param>
        /// <param name="dst">结果列表</param>
        /// <param name="qty">获取数量</param>
        public static void Random<T>(IList<T> src, ICollection<T> dst, int qty) where T : IRandomElement
        {
            using (var vo = new RecycleListVO<T>())
            {
                var temp = vo.list;
                for (int i = 0; i < src.Count; i++)
                {
                    var v = src[i];
                    // A null element throws, so the input must be fully populated.
                    if (v == null)
                    {
                        throw new ArrayTypeMismatchException();
                    }
                    temp.Add(v);
                }

                // When there are no more items than requested, all of them are added in source
                // order with no draw.
                if (temp.Count <= qty)
                {
                    for (int i = 0; i < temp.Count; i++)
                    {
                        dst.Add(temp[i]);
                    }
                    return;
                }

                // The loop tests dst.Count, so items already in dst before the call count toward
                // qty.
                while (dst.Count < qty && temp.Count > 0)
                {
                    var v = pick(temp);
                    dst.Add(v);
                }
            }
        }

        /// <summary>
        /// 根据权重挑选 , 未指定可能性为 1
        /// </summary>
        static T pick<T>(IList<T> list) where T : IRandomElement
        {
            if (list.Count == 1)
            {
                var res = list[0];
                list.Clear();
                return res;
            }

            if (list.Count == 0)
            {
                throw new ArgumentOutOfRangeException();
            }


            //计算总可能性
            var total = 0f;
            for (int i = 0; i < list.Count; i++)
            {
                total += list[i].GetWeight();
            }

            // A zero or negative weight sum throws, because no range exists to land in.
            if (total <= 0)
            {
                throw new Exception("all possible is zero");
            }

            //计算权重范围
            float value = total * (float)random.NextDouble();
            float maxP = 0;
            for (int i = 0; i < list.Count; i++)
            {
                maxP += list[i].GetWeight();
                if (value <= maxP)
                {
                    var res = list[i];
                    list.RemoveAt(i);
                    return res;
                }
            }

            return default(T);
        }
    }
}
