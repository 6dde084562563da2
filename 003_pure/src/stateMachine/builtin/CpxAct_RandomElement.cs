/*
 * Wrapper node used as data for random picks: each wrapper carries a weight in possible and
 * supplies its first child. RandomList fills dst from a list of wrappers. FullRandom rolls each
 * wrapper on its own. ListRandom picks a random count between min and max and chooses by weight
 * without repeats. The result can then be shuffled. OnStart and OnUpdate throw, so the wrapper
 * itself is never ticked.
 */
using pure.behavior;
using pure.database;
using pure.database.tree;
using pure.stateMachine.machine;
using pure.utils.memory;
using System;
using System.Collections.Generic;

namespace pure.stateMachine.builtin
{
    /// <summary>
    /// 管理单元素节点
    /// </summary>
    [CpxAction("deco:randomElement")]
    public class CpxAct_RandomElement : CpxAction
    {
        /// <summary>
        /// One static Random serves all calls, including the shuffle.
        /// </summary>
        static readonly Random random = new Random();
        public float possible;
        public int mode;

        public int postEnd;

        #region random
        internal static void RandomList(    //节点
            IList<CpxAction> src,
            IList<CpxAction> dst,//数据
            CpxRandomMode mode, //模式
            int min, int max,// 最大 最小
            bool shuffle)// 洗牌
        {
            // dst is cleared first, so it holds only this call's picks.
            dst.Clear();
            switch (mode)
            {
                case CpxRandomMode.FullRandom:
                    full_random(src, dst); 
                    break;
                case CpxRandomMode.ListRandom:
                    list_random(src, dst, min, max); 
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
            }

            if (shuffle) dst.Shuffle(random);
        }

        private static void full_random(IList<CpxAction> src, ICollection<CpxAction> dst)
        {
            //全随机 就把孩子全部拿出来 然后遍历，有符合条件的就输出喜爱
            for (int i = 0; i < src.Count; i++)
            {
                // Every entry must be a wrapper with at least one child; otherwise the call
                // throws.
                if (src[i] is not CpxAct_RandomElement v) throw new ArrayTypeMismatchException();
                if (v.children.Length == 0) throw new ArgumentOutOfRangeException();
                // NextDouble is in [0, 1), so possible 0.3 keeps the child about 30% of the time.
                // A value of 1 or more always keeps it, and 0 or less never does.
                if (random.NextDouble() >= v.possible) continue;
                dst.Add(v.children[0]);
            }
        }

        private static void list_random(IList<CpxAction> src, IList<CpxAction> dst, int min, int max)
        {
            // The pooled list is returned when the using scope ends.
            using var a = new RecycleListVO<CpxAct_RandomElement>();
            var re = a.list;
            for (int i = 0; i < src.Count; i++)
            {
                if (src[i] is not CpxAct_RandomElement v) throw new ArrayTypeMismatchException();
                if (v.children.Length == 0) throw new ArgumentOutOfRangeException();
                re.Add(v);
            }
            // The count is min plus a random share of the range, rounded; e.g. min 1, max 3 and
            // roll 0.6 give 1 + 1.2 = 2.2, which rounds to 2.
            var pickCount = UnityEngine.Mathf.RoundToInt(min + (max - min) * ((float)random.NextDouble()));
            // If the count reaches the number of wrappers, every child is added in source order
            // and the weights are ignored.
            if (re.Count <= pickCount)
            {
                for (int i = 0; i < re.Count; i++)
                {
                    dst.Add(re[i].children[0]);
                }
                return;
            }

            // pick removes each wrapper it chooses, so no child is added twice.
            while (dst.Count < pickCount && re.Count > 0)
            {
                var maybe = pick(re);
                dst.Add(maybe.children[0]);
            }
        }
        private static CpxAct_RandomElement pick(IList<CpxAct_RandomElement> list)
        {
            // A single entry is returned without looking at weights, so its weight may be zero.
            if (list.Count == 1)
            {
                var temp = list[0];
                list.Clear();
                return temp;
            }
            if (list.Count == 0) throw new ArgumentOutOfRangeException();

            var max = 0f;
            for (var i = 0; i < list.Count; i++)
            {
                max += list[i].possible;
            }
            // The total weight must be positive, or the roll below has no range.
            if (max <= 0) throw new Exception("all possible is zero");
            var maybe = max * (float)random.NextDouble();
            var sum = 0f;
            for (var i = 0; i < list.Count; i++)
            {
                sum += list[i].possible;//权重加
                // Weighted pick: e.g. weights 1 and 3 give a total of 4, and roll 0.5 gives 2. The
                // running sum 1 is below 2, and the sum 4 reaches it, so the second wrapper is
                // chosen.
                if (maybe > sum) continue;
                var temp = list[i];
                list.RemoveAt(i);
                return temp;
            }
            return null;
        }

        #endregion
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            throw new Exception("should not call");
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            throw new Exception("should not call");
        }
    }
}
