/*
 * A fixed-capacity stack of preallocated LoadUnit objects, sized to the connection limit. Pop
 * returns null when the stack is empty.
 */
namespace pure.net {
    class IdlePool {
        readonly LoadUnit[] _pool;
        int _index;

        internal IdlePool(int max) {
            _pool = new LoadUnit[max];
            _index = max;

            for (int i = 0; i < max; i++) {
                _pool[i] = new LoadUnit();
            }
        }

        internal LoadUnit Pop() {
            if (_index <= 0) {
                return null;
            }
            return _pool[--_index];
        }

        internal void Release(LoadUnit unit) {
            // Each Release must follow a Pop. Releasing more units than were taken writes past the
            // end of the array.
            _pool[_index++] = unit;
        }

        internal bool Empty() {
            return _index == 0;
        }

        public override string ToString() {
            return string.Format("idles [{0}/{1}]", _index, _pool.Length);
        }
    }
}
