/*
 * This is a spatial tree of Bounds objects. It splits into 8 children, or into 4 in x and z when
 * flattened, and children are built lazily. Add walks each object down to the deepest node whose
 * child boxes fully contain its aabb, stopping at _maxlevel. Each object records its holding node
 * in obj.octive, and adding it again moves it there. Collect returns objects lying wholly inside
 * an area that also pass a struct predicate. TestPlanesAABB returns objects whose boxes pass a
 * plane test, pruning nodes whose box fails it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using pure.database;
using pure.utils.mathTools;
using UnityEngine;

namespace pure.physic
{
    public class OctiveTree
    {
        /// <summary>
        /// When true, a node has 4 children that split only x and z, and each child keeps the
        /// parent's full height.
        /// </summary>
        readonly bool                 _flatten;
        readonly UnorderedSet<IBoundsVo> _objects = new UnorderedSet<IBoundsVo>();
        Bounds                        _box;
        int                           _index;
        int                           _level;
        int                           _maxlevel;


        /// <summary>
        /// Slots stay null until child_at creates them, and the query methods skip null slots.
        /// </summary>
        readonly OctiveTree[] _children;

        /// <summary>
        /// Number of box-versus-plane tests done by the last TestPlanesAABB call.
        /// </summary>
        public int countTest { get; private set; }
        /// <summary>
        /// Largest object count found in any node visited by the last TestPlanesAABB call.
        /// </summary>
        public int maxCntObjectInBlocks { get; private set; }

        /// <summary>
        /// Builds the root at level 0. With max 0 the root keeps every object.
        /// </summary>
        public OctiveTree(Bounds box, int max, bool flat) : this(flat)
        {
            this._box      = box;
            this._maxlevel = max;
            this._flatten  = flat;
        }

        OctiveTree(bool flat)
        {
            this._flatten = flat;
            this._children = new OctiveTree[_flatten? 4 : 8];
        }


        /// <summary>
        /// Children are probed in index order, and the first one that fully contains obj.aabb takes
        /// it. child_at creates each probed child, so an Add can allocate up to all children of
        /// every node it passes. If no child fits, or the level limit is reached, the object stays
        /// here.
        /// </summary>
        public void Add(IBoundsVo obj)
        {
            if (this._level < this._maxlevel)
            {
                for (var i = 0; i < this._children.Length; i++)
                {
                    var v2 = child_at(i);
                    // A child resolving to the node itself would make Add recurse forever, so that
                    // case throws instead.
                    if (ReferenceEquals(v2, this))
                    {
                        throw new Exception("the obj from pool == this");
                    }

                    if (BoundsMath.Contains(v2._box, obj.aabb))
                    {
                        v2.Add(obj);
                        return;
                    }
                }
            }

            // If the object is already held here, nothing changes. Otherwise it is taken out of
            // its old node first, so it is never listed in two nodes.
            if (!ReferenceEquals(obj.octive, this))
            {
                obj.octive?.Remove(obj);
                this._objects.Add(obj);
                obj.octive = this;
            }
        }

        /// <summary>
        /// Removal happens only when this exact node holds the object. Calling it on a parent or on
        /// the root does nothing for objects stored deeper.
        /// </summary>
        public void Remove(IBoundsVo obj)
        {
            if (ReferenceEquals(obj.octive, this))
            {
                obj.octive = null;
                this._objects.Remove(obj);
            }
        }

        public void Collect<T,TP>(in Bounds area, ICollection<T> to, ref TP predict) 
            where T : IBoundsVo 
            where TP : struct, IOctiveDectector<T>
        {
            this.collect(in area, to, ref predict);
        }

        /// <summary>
        /// A node whose box does not overlap area is skipped along with its whole subtree. Objects
        /// must lie fully inside area, not merely touch it. The predicate is passed by ref, so any
        /// state it keeps carries across all nodes.
        /// </summary>
        void collect<T, TP>(in Bounds area, ICollection<T> to, ref TP predicate)
            where T : IBoundsVo
            where TP : struct, IOctiveDectector<T>
        {
            if (!BoundsMath.Overalp(area, this._box)) return;

            foreach (var obj in this._objects)
            {
                if (!(obj is T o)) continue;
                if (BoundsMath.Contains(area, obj.aabb) && predicate.Check(o))
                {
                    to.Add(o);
                }
            }

            for (var i = 0; i < this._children.Length; i++)
            {
                var octiveTree = this._children[i];
                octiveTree?.collect(in area, to, ref predicate);
            }
        }

        public ICollection<IBoundsVo> GetObjects()
        {
            return _objects;
        }

        /// <summary>
        /// Null or empty planes return at once and leave the counters from the previous call
        /// untouched.
        /// </summary>
        public void TestPlanesAABB<T>(Plane[] planes, ICollection<T> to) where T : IBoundsVo
        {
            if (planes == null || planes.Length == 0) return;
            this.maxCntObjectInBlocks = 0;
            countTest        = 0;
            this.internal_test(planes, to);
        }

        bool test_box(Plane[] planes, in Bounds box)
        {
            this.countTest++;
            return GeometryUtility.TestPlanesAABB(planes, box);
        }

        /// <summary>
        /// A node's own box is tested first. If it fails, neither its objects nor its children are
        /// tested.
        /// </summary>
        void internal_test<T>(Plane[] planes, ICollection<T> to) where T : IBoundsVo
        {
            if (!test_box(planes, _box)) return;
            if (this.maxCntObjectInBlocks < this._objects.Count)
            {
                this.maxCntObjectInBlocks = this._objects.Count;
            }

            foreach (var obj in this._objects)
            {
                if (test_box(planes, obj.aabb) && obj is T o)
                    to.Add(o);
            }

            for (var i = 0; i < this._children.Length; i++)
            {
                var octiveTree = this._children[i];
                octiveTree?.internal_test(planes, to);
            }
        }

        /// <summary>
        /// Example: for box min (0,0,0), max (8,8,8), at=5 gives v=1 and h=1. That makes dx=dy=dz=4
        /// and pos=(4,4,0), so the child is centred at (6,6,2) with size 4. In flat mode at is at
        /// most 3, so h stays 0.
        /// </summary>
        OctiveTree child_at(int at)
        {
            var r = this._children[at];
            if (r != null) return r;

            //8 box
            //ur #0 1 4 5
            //lr #2 3 6 7
            var v = at;
            int h = 0;
            if (v >= 4)
            {
                v -= 4;
                h++;
            }

            var bmin = this._box.min;
            var bmax = this._box.max;
            var minx = bmin.x;
            var miny = bmin.y;
            var minz = bmin.z;
            var maxx = bmax.x;
            var maxy = bmax.y;
            var maxz = bmax.z;

            var dx   = (maxx - minx) * 0.5f;
            var dy   = (maxy - miny) * 0.5f;
            var dz   = (maxz - minz) * 0.5f;
            var sub  = new Vector3(dx,       dy,       dz);
            // A flat child spans the full parent height and starts at the parent's min y.
            if (this._flatten) sub.y = maxy - miny;

            var pos = new Vector3(minx + dx * (v%2),
                                  miny + dy * (h),
                                  minz + dz * (v>>1));

            // The child inherits flattening and the depth limit, and sits one level deeper. _index
            // records its slot for ToString.
            r = new OctiveTree(this._flatten)
            {
                _box = new Bounds(pos + sub * 0.5f, sub),

                _level     = this._level + 1,
                _maxlevel  = this._maxlevel,
                _index     = at,
            };
            this._children[at] = r;
            return r;
        }

        public override string ToString() => $"Otree {_index}, L:{_level}, B: {_box}";
    }
}
