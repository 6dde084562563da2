/*
 * Base comparer for reference types. It orders nulls after every non-null item, treats two nulls
 * as equal, and passes only non-null pairs to the subclass's CompareUnit.
 */
using System.Collections.Generic;

namespace pure.database
{
    /// <summary>
    /// 引用类型比较器
    /// </summary>
    public abstract class ArrayObjectComparer<T> : IComparer<T> where T : class
    {
        protected abstract int CompareUnit(T x, T y);

        public int Compare(T x, T y)
        {
            if (x == null && y == null)
            {
                return 0;
            }

            if (x == null)
            {
                return 1;
            }

            if (y == null)
            {
                return -1;
            }
            return CompareUnit(x, y);
        }
    }
}
