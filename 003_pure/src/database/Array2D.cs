/*
 * Stores a grid of T as one flat row-major array, so cell (r, c) lives at index r * col + c; with
 * 4 columns, cell (2, 1) is at 2 * 4 + 1 = 9. SetSize reallocates and copies the overlapping
 * top-left block. Get, Set and TryGet check bounds and log through GlobalLogger instead of
 * throwing. Set(r, c, arr) adopts a caller's array as it is. The fields are Unity-serialized, and
 * the enumerator walks the backing array directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using pure.utils.debug;

namespace pure.database
{
    [Serializable]
    public class Array2D<T> : IEnumerable<T>
    {
        /// <summary>
        /// Starts at -1 so the first SetSize call finds no old data to copy.
        /// </summary>
        [SerializeField]
        int _col = -1;

        [SerializeField]
        int _row = -1;

        /// <summary>
        /// Cell count, col * row; the backing array can be longer than this after Set(r, c, arr).
        /// </summary>
        [SerializeField]
        int _length = 1;

        [SerializeField]
        T[] _array;

        public int Length
        {
            get { return _length; }
        }

        public int col
        {
            get { return _col; }
        }

        public int row
        {
            get { return _row; }
        }

        /// <summary>
        /// Indexes the flat backing array directly, without the row and column checks that Get
        /// does.
        /// </summary>
        public T this[int idx]
        {
            get { return _array[idx]; }
        }

        public Array2D(int row, int col)
        {
            SetSize(row, col);
        }

        public Array2D()
        {
            SetSize(1, 1);
        }

        /// <summary>
        /// x becomes the row count and y the column count, both truncated toward zero.
        /// </summary>
        public void SetSize(Vector2 v)
        {
            SetSize((int)v.x, (int)v.y);
        }

        /// <summary>
        /// Sizes below 1 are raised to 1, and asking for the current size returns without
        /// allocating.
        /// </summary>
        public void SetSize(int r, int c)
        {
            r = r < 1 ? 1 : r;
            c = c < 1 ? 1 : c;
            if (c == _col && r == _row)
            {
                return;
            }
            int _oldCol = _col;
            int _oldRow = _row;

            T[] newArray = new T[r * c];
            _length = c * r;

            int newCol = c;
            int newRow = r;

            // Only the block present in both shapes is copied. Growing 2x2 to 3x3 copies 2x2
            // cells, and old cell (1,1) moves from index 3 to 1 * 3 + 1 = 4. On the first call the
            // old sizes are -1, so nothing is copied.
            c = c < _oldCol ? c : _oldCol;
            r = r < _oldRow ? r : _oldRow;
            for (int i = 0; i < r; i++)
            {
                for (int j = 0; j < c; j++)
                {
                    // Get still reads with the old column count because _col is only updated after
                    // the loop; updating it first would scramble the copy.
                    T val = Get(i, j);
                    int index = i * newCol + j;
                    newArray[index] = val;
                }
            }
            _col = newCol;
            _row = newRow;
            _array = newArray;
        }

        /// <summary>
        /// Throws if arr holds fewer than r * c items. The array reference itself is stored, so
        /// later changes made through either side are shared.
        /// </summary>
        public void Set(int r, int c, T[] arr)
        {
            if (r * c > arr.Length)
            {
                throw new Exception("out off range");
            }
            _array = arr;
            _col = c;
            _row = r;
            _length = c * r;
        }

        /// <summary>
        /// Checks against the backing array length rather than Length, and logs instead of throwing
        /// on a bad index.
        /// </summary>
        public void Set(int index, T v)
        {
            if (index < 0 || index >= _array.Length)
            {
                GlobalLogger.Error("Array2D index is out range");
                return;
            }
            _array[index] = v;
        }

        /// <summary>
        /// Out-of-range coordinates are logged and the write is dropped.
        /// </summary>
        public void Set(int r, int c, T v)
        {
            if (c >= _col)
            {
                GlobalLogger.Error(string.Format("Array2D col is out range[{0}:{1}]", r, c));
                return;
            }

            if (r >= _row)
            {
                GlobalLogger.Error(string.Format("Array2D row is out range[{0}:{1}]", r, c));
                return;
            }

            int index = r * _col + c;
            _array[index] = v;
        }

        public T Get(int r, int c)
        {
            if (c >= _col)
            {
                GlobalLogger.Error(string.Format("Array2D col is out range [{0}:{1}]", r, c));
                return default(T);
            }

            if (r >= _row)
            {
                GlobalLogger.Error(string.Format("Array2D row is out range [{0}:{1}]", r, c));
                return default(T);
            }


            int index = r * _col + c;
            if (index >= _array.Length)
            {
                GlobalLogger.Error(string.Format("Array2D size is out range [{0}:{1}]", r, c));
                return default(T);
            }

            return _array[index];
        }

        /// <summary>
        /// Makes the same checks as Get, but reports failure through the return value and leaves v
        /// at default(T).
        /// </summary>
        public bool TryGet(int r, int c, out T v)
        {
            v = default(T);
            if (c >= _col)
            {
                GlobalLogger.Error("Array2D col is out range");
                return false;
            }

            if (r >= _row)
            {
                GlobalLogger.Error("Array2D row is out range");
                return false;
            }


            int index = r * _col + c;
            if (index >= _array.Length)
            {
                GlobalLogger.Error("Array2D size is out range");
                return false;
            }

            v = _array[index];
            return true;
        }


        /// <summary> 清理 </summary>
        public void Clear()
        {
            // Resets to a 1x1 grid with a fresh array, dropping all cells.
            _array = new T[1];
            _row = 1;
            _col = 1;
            _length = 1;
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return new Enumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new Enumerator(this);
        }

        /// <summary>
        /// Walks every slot of the backing array in index order. When it runs past the end it parks
        /// _idx at Length + 1 and clears Current.
        /// </summary>
        [Serializable]
        public struct Enumerator : IEnumerator<T>, IEnumerator, IDisposable
        {
            Array2D<T> _array;
            int _idx;
            T _current;

            public T Current
            {
                get { return _current; }
            }

            object IEnumerator.Current
            {
                get
                {
                    // The non-generic Current throws before the first MoveNext (_idx 0), and at
                    // the parked end position when Length equals the backing array length.
                    if (_idx == 0 || _idx == (_array._array.Length + 1))
                    {
                        throw new Exception("out of range");
                    }

                    return Current;
                }
            }

            internal Enumerator(Array2D<T> list)
            {
                _array = list;
                _idx = 0;
                _current = default(T);
            }

            public void Dispose() { }

            public bool MoveNext()
            {
                var arr = _array._array;
                // The unsigned cast sends a negative index to the end-of-data branch as well.
                if ((uint)_idx >= (uint)arr.Length)
                {
                    return MoveNextRare();
                }
                _current = arr[_idx];
                ++_idx;
                return true;
            }

            private bool MoveNextRare()
            {
                _idx = _array._length + 1;
                _current = default(T);
                return false;
            }

            /// <summary>
            /// Rewinds to the start so MoveNext reads slot 0 again.
            /// </summary>
            void IEnumerator.Reset()
            {
                _idx = 0;
                _current = default(T);
            }
        }
    }
}
