/*
 * Stores movable entities in a quadtree over the x/z plane so that area queries can skip regions
 * that do not touch the query rectangle. Insert walks down from the root, creating quadrants on
 * demand, and places each entity in the deepest node whose bounds fully contain its radius square.
 * The entity's aoiblock field records that node, so a later Insert can move it and Remove can find
 * it. Queries visit each node that overlaps the area and filter its entities by their own bounds
 * and a struct predicate. Child nodes come from a shared pool and go back to it on dispose.
 */
using System;
using System.Collections.Generic;
using game.physic;
using pure.utils.memory;
using UnityEngine;

namespace game.ai.entity
{
    public class AOI_QTree : IAoi, IDisposable, IAoiBlock
    {
        #region rect
        
        private int _index;
        private int _maxlevel, _level;
        private float _x, _y, _xMax, _yMax, _width, _height;
        
        /// <summary>
        /// Quadrant slots 0..3: bit 0 selects the right half in x, bit 1 the upper half in y. A
        /// slot stays null until Insert first needs that quadrant.
        /// </summary>
        private readonly AOI_QTree[] _children = new AOI_QTree[4];
        private readonly HashSet<IMovable> _objects = new HashSet<IMovable>();
        /// <summary>
        /// Each node has its own lock. Insert and collect hold a parent's lock while descending
        /// into a child.
        /// </summary>
        private readonly object _locker = new object();

        private static readonly ObjectPool<AOI_QTree> pool = new ObjectPool<AOI_QTree>();

        #endregion

        /// <summary>
        /// Leaves the level, bounds and depth limit at zero; build_child_at fills them for nodes
        /// taken from the pool.
        /// </summary>
        public AOI_QTree()
        {
        }

        public AOI_QTree(int max, Rect startRect)
        {
            _maxlevel = max;
            set_rect(startRect.x, startRect.y, startRect.width, startRect.height);
        }

        private void set_rect(float x, float y, float w, float h)
        {
            _x = x;
            _y = y;
            _xMax = x + w;
            _yMax = y + h;
            _width = w;
            _height = h;
        }

        public void Insert(IMovable entity)
        {
            lock (_locker)
            {
                // Nodes at the maximum level never split, so entities that reach them stay there.
                // Quadrants are built one by one as the loop reaches them, so an entity that fits
                // none of them still causes all four to exist.
                if (_level < _maxlevel)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        var child = _children[i] ?? build_child_at(i);
                        if (child == this)
                        {
                            throw new Exception("the obj from pool == this");
                        }
                        // Containment is strict: an entity whose square lies across a quadrant
                        // boundary fits no child and stays in this node.
                        if (child.overlap(entity))
                        {
                            child.Insert(entity);
                            return;
                        }
                    }
                }
                // Inserting an entity this node already holds does nothing. Otherwise it is
                // removed from whatever block it was recorded in before being stored here.
                if (entity.aoiblock != this)
                {
                    if (entity.aoiblock != null) entity.aoiblock.Remove(entity);
                    _objects.Add(entity);
                    entity.aoiblock = this;
                }
            }
        }

        public void Remove(IMovable entity)
        {
            lock (_locker)
            {
                // Only the node recorded in aoiblock holds the entity, so calling Remove on any
                // other node does nothing.
                if (entity.aoiblock == this)
                {
                    _objects.Remove(entity);
                    entity.aoiblock = null;
                }
            }
        }

        /// <summary>
        /// Accepts every object; used when a query supplies no predicate.
        /// </summary>
        private struct non_filer<TT>:IAOIPredicator<TT> where TT:class , IMovable
        {
            public bool Check(TT obj)
            {
                return true;
            }
        }

        void IAoi.GetObjectInArea<T>(in Rect area, ICollection<T> to)
        {
            non_filer<T> filter = default(non_filer<T>);
            this.collect(area.x, area.y, area.xMax, area.yMax, to, ref filter);
        }
        
        void IAoi.GetObjectInArea<T, TPredicator>(in Rect area, ICollection<T> to, TPredicator predict)
        {
            this.collect(area.x, area.y, area.xMax, area.yMax, to, ref predict);
        }

        void IAoi.GetObjectInArea<T, TPredicator>(in Rect area, ICollection<T> to, ref TPredicator predict)
        {
            this.collect(area.x, area.y, area.xMax, area.yMax, to, ref predict);
        }

        private void collect<T, TP>(float x, float y, float xMax, float yMax, ICollection<T> to,
            ref TP predicate) where T : class, IMovable where TP : struct, IAOIPredicator<T>
        {
            lock (_locker)
            {
                // Prunes the whole subtree when the query area does not overlap this node's
                // bounds.
                if (!this.overlap(x, y, xMax, yMax)) return;
                foreach (var obj in _objects)
                {
                    T e = obj as T;
                    // Stored entities that are not of type T are skipped.
                    if (e != null && overlap(x, y, xMax, yMax, e) && predicate.Check(e))
                    {
                        to.Add(e);
                    }
                }

                for (int i = 0; i < 4; i++)
                {
                    if (_children[i] != null)
                    {
                        _children[i].collect(x, y, xMax, yMax, to, ref predicate);
                    }
                }
            }
        }

        private static bool overlap(float x, float y, float xMax, float yMax, IMovable o)
        {
            Vector3 pos = o.position;
            float rr = o.radius;
            return overlap(x, y, xMax, yMax, pos.x - rr, pos.z - rr, pos.x + rr, pos.z + rr);
        }
        private bool overlap(IMovable entity)
        {
            return this.overlap(entity.position, entity.radius);
        }
        /// <summary>
        /// Strict on all sides: boxes that only share an edge do not overlap.
        /// </summary>
        private static bool overlap(float ax, float ay, float amx, float amy, float bx, float by, float bmx, float bmy)
        {
            return bmx > ax && bx < amx && bmy > ay && by < amy;
        }
        private bool overlap(float x, float y, float xMax, float yMax)
        {
            return xMax > _x  && x < _xMax && yMax > _y && y < _yMax;
        }

        /// <summary>
        /// This tests full containment rather than overlap. For example, in a node spanning x
        /// 0..50, an entity at x 49.5 with radius 1 reaches 50.5 and does not fit.
        /// </summary>
        private bool overlap(Vector3 position, float radius)
        {
            return position.x - radius> _x && position.x + radius < _xMax && position.z - radius > _y &&
                   position.z + radius < _yMax;
        }

        private AOI_QTree build_child_at(int idx)
        {
            lock (_locker)
            {
                var sz = pool.Get();
                Array.Clear(sz._children, 0, 4);
                sz._maxlevel = _maxlevel;
                sz._level = _level + 1;
                sz._index = idx;
                // For a parent at (0,0) sized 100x100, idx 3 gives (50,50) and idx 1 gives (50,0),
                // each 50x50.
                sz.set_rect(_x + _width * 0.5f * (idx % 2), _y + _height * 0.5f * (idx >> 1), _width * 0.5f, _height * 0.5f);
                _children[idx] = sz;
                return sz;
            }
        }

        public override string ToString()
        {
            return string.Format("QT({0}: {1}) [x:{2},y:{3},w:{4},h:{5},mx{6},my:{7}]", _level, _index, _x, _y, _width, _height, _xMax, _yMax);
        }

        /// <summary>
        /// Returns a subtree to the pool depth-first and clears aoiblock on every entity it held,
        /// so their next Insert starts from a null block.
        /// </summary>
        private static void release(AOI_QTree qt)
        {
            for (int i = 0; i < 4; i++)
            {
                 AOI_QTree child = qt._children[i];
                if (child != null) release(child);
                qt._children[i] = null;
            }
            foreach (var o in qt._objects)
            {
                o.aoiblock = null;
            }
            qt._objects.Clear();
            pool.Release(qt);
        }

        /// <summary>
        /// Releases all children but not this node, which is left empty with its bounds and depth
        /// limit unchanged.
        /// </summary>
        private void do_dispose()
        {
            lock (_locker)
            {
                for (int i = 0; i < 4; i++)
                {
                    AOI_QTree child = _children[i];
                    if (child != null) release(child);
                    _children[i] = null;
                }
                
                foreach (var o in _objects)
                {
                    o.aoiblock = null;
                }
                _objects.Clear();
            }
        }

        public void Dispose()
        {
            do_dispose();
            GC.SuppressFinalize(this);
        }
    }
}
