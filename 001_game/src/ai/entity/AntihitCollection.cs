/*
 * Sums a base value with timed modifiers checked against the owning entity's clock. Add appends a
 * modifier with an id and an expiry time. Get and Temp first prune expired modifiers and then
 * total the rest, Get with the base and Temp without it. Remove drops modifiers by id.
 */
using System.Collections.Generic;
using pure.database;
using pure.stateMachine;

namespace game.ai.entity
{
    public class AntihitCollection
    {
        private readonly List<vo> _list = new List<vo>();

        struct vo
        {
            internal long aid;
            internal float value;
            internal double due;

            internal vo(long id, float v, double d)
            {
                aid = id;
                value = v;
                due = d;
            }
        }
        private float _base;

        private readonly IModelEntity _entity;
   
        /// <summary>
        /// Entries are not merged, so adding the same id twice stacks both values.
        /// </summary>
        public void Add(long id, float val, double due)
        {
            vo vo = new vo(id, val, due);
            _list.Add(vo);
        }

        public float Get()
        {
            // Expired entries are removed only here and in Temp. Example: with base 10 and
            // modifiers of 5 due at 3.0 and 2 due at 8.0, at time 5.0 the first is dropped and Get
            // returns 12.
            by_time check = new by_time(){now = _entity.time.time};
            _list.RemoveOn(check);
            float val = _base;
            for (int i = 0; i < _list.Count; i++)
            {
                val += _list[i].value;
            }
            return val;
        }
        
        public float Temp()
        {
            by_time check = new by_time(){now = _entity.time.time};
            _list.RemoveOn(check);
            float val = 0;
            for (int i = 0; i < _list.Count; i++)
            {
                val += _list[i].value;
            }
            return val;
        }

        public void SetBase(float val)
        {
            _base = val;
        }

        public AntihitCollection(IModelEntity e)
        {
            _entity = e;
        }
        
        public void Remove(long aid)
        {
            if(_list.Count == 0) return;
            by_id check = new by_id(){id = aid};
            _list.RemoveOn(check);
        }

        struct by_time : ArrayUtils.ICheck<vo>
        {
            internal double now;
            
            public bool Check(vo v)
            {
                // An entry expires at its due time, not after it.
                return now>= v.due;
            }
        }
        struct by_id : ArrayUtils.ICheck<vo>
        {
            internal long id;
            
            public bool Check(vo v)
            {
                return v.aid == id;
            }
        }
    }
}
