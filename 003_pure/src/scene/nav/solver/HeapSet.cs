/*
 * Min-heap of NavNode ordered by totalScore, stored 1-based in a list whose slot 0 always holds a
 * null placeholder. The children of index i are 2i and 2i+1, and the parent is i>>1. Instances
 * come from a shared pool through Get and go back through Release, which empties them with Reset.
 * Add sifts a node up, and Shift removes the smallest node and sifts the moved last node down.
 */
using System.Collections.Generic;
using pure.utils.memory;
using UnityEngine;

namespace pure.scene.nav.solver
{
    internal class HeapSet
    {
        private static ObjectPool<HeapSet> pool = new ObjectPool<HeapSet>(
            null, (HeapSet l) =>
        {
            l.Reset();
        });

        private List<NavNode> _struct;

        /// <summary>
        /// Counts the placeholder, so it is one more than the number of nodes; an empty heap has
        /// length 1, which is also what isEmpy tests.
        /// </summary>
        internal int length
        {
            get
            {
                return _struct.Count;
            }
        }

        internal bool isEmpy
        {
            get
            {
                return _struct.Count == 1;
            }
        }

        public HeapSet()
        {
            _struct = new List<NavNode> { null };
        }


        internal static HeapSet Get()
        {
            return pool.Get();
        }

        internal static void Release(HeapSet v)
        {
            if (v != null)
            {
                pool.Release(v);
            }
        }

        /// <summary>
        /// Null is ignored. Example: with scores 2, 5 and 3 at slots 1 to 3, adding 1 puts it in
        /// slot 4. It beats 5 at slot 2 and swaps, then beats 2 at slot 1 and becomes the root.
        /// Equal scores do not move up, because the test is strictly less than.
        /// </summary>
        internal void Add(NavNode value)
        {
            if (value == null)
            {
                return;
            }
            int size = _struct.Count;
            _struct.Add(value);
            for (int parent = size >> 1; parent >= 1; size = parent, parent = size >> 1)
            {
                if (!Compare(_struct[size], _struct[parent]))
                {
                    break;
                }
                var v = _struct[parent];
                _struct[size] = v;
                _struct[parent] = value;
            }
        }

        private bool Compare(NavNode n0, NavNode n1)
        {
            if (n1 == null)
            {
                Debug.Log("reach null");
                return true;
            }
            else
            {
                return n0.totalScore < n1.totalScore;
            }
        }

        /// <summary>
        /// Returns null when the heap is empty. The last node replaces the root and is swapped with
        /// its smaller child until it is strictly smaller than that child; when there is no right
        /// child, the left one is chosen.
        /// </summary>
        internal NavNode Shift()
        {
            var size = _struct.Count;
            //size为1表示为空
            if (size == 1)
            {
                return null;
            }

            var index = 1;
            var shifted = _struct[index];
            _struct[index] = _struct[size - 1];
            _struct.RemoveAt(size - 1);

            if (_struct.Count == 1)
            {
                return shifted;
            }
            var v = _struct[index];
            var twoSlotsOver = index << 1;
            var twoSlotsOverSum = twoSlotsOver + 1;
            var length = _struct.Count;
            while (twoSlotsOver < length)
            {
                var indexToSwap = twoSlotsOverSum >= length || Compare(_struct[twoSlotsOver], _struct[twoSlotsOverSum]) ? twoSlotsOver : twoSlotsOverSum;
                if (Compare(v, _struct[indexToSwap]))
                {
                    break;
                }
                var temp = _struct[indexToSwap];
                _struct[indexToSwap] = v;
                _struct[index] = temp;

                index = indexToSwap;
                twoSlotsOver = index << 1;
                twoSlotsOverSum = twoSlotsOver + 1;
            }
            return shifted;
        }

        /// <summary>
        /// Keeps the placeholder in slot 0 so the heap stays usable after a reset.
        /// </summary>
        internal void Reset()
        {
            _struct.RemoveRange(1, _struct.Count - 1);
        }
    }
}
