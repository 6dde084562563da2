/*
 * Tracks the load units currently running, up to a maximum. Full reports whether another unit may
 * start, and Add and Remove record units as they start and finish. TryGet finds a running request
 * that a new one can share through ShareRequest, so a duplicate download can attach to the one
 * already running.
 */
using System.Collections.Generic;
using pure.utils.debug;

namespace pure.net
{
    class RunningPool
    {
        List<LoadUnit> _pool = new List<LoadUnit>();

        private readonly int _max;
        internal RunningPool(int maxSize){
            _max = maxSize;
        }

        internal void Add(LoadUnit unit){
            // A unit refused here is logged and not tracked, so TryGet cannot find it and Full
            // does not count it.
            if(_pool.Count > _max){
                GlobalLogger.Error("Loaderpool reach the maxsize of"+ _max);
                return;
            }

            _pool.Add(unit);
        }

        internal void Remove(LoadUnit unit){
            _pool.Remove(unit);
        }

        internal bool TryGet(Request req, out Request rhs)
        {
            rhs = null;
            for(int i=0;i<_pool.Count;i++){
                LoadUnit unit = _pool[i];
                // The first running unit that matches, in insertion order, is returned.
                if(unit.request.ShareRequest(req)){
                    rhs = unit.request;
                    return true;
                }
            }
            return false;
        }

        internal bool Empty(){
            return _pool.Count == 0;
        }

        public override string ToString(){
            return string.Format("runnig [{0}/{1}]", _pool.Count, _max);
        }

        internal bool Full()
        {
            // Full reports true once the count reaches _max.
            return _pool.Count >= _max;
        }
    }
}
