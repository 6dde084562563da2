/*
 * Keeps one cell of an area-of-interest grid, a pooled block that stores movable entities and
 * answers rectangle queries over them. Get takes a cell from the shared pool and sets its bounds,
 * Add and Remove keep its entity list, and AddTo copies matching entities into a caller's
 * collection. Release empties the cell and hands it back to the pool, so a released cell must not
 * be used again.
 */
using System.Collections.Generic;
using UnityEngine;
using pure.utils.memory;
using game.physic;

namespace game.ai.entity
{
    public class AOI_GridManager
    {
        private class AOI_Grid: IAoiBlock
        {
            private readonly List<IMovable> _objects = new List<IMovable>();
            private static readonly ObjectPool<AOI_Grid> pool = new ObjectPool<AOI_Grid>();

            internal static AOI_Grid Get(Rect rect)
            {
                AOI_Grid sz = pool.Get();
                sz.ctor(rect);
                return sz;
            }

            private float _x,   _y, _xMax, _yMax;
            private void ctor(Rect rect)
            {
                _x = rect.x;
                _y = rect.y;
                _xMax = rect.xMax;
                _yMax = rect.yMax;
            }

            internal void Add(IMovable entity)
            {
                if (!_objects.Contains(entity))
                {
                    _objects.Add(entity);
                }
            }

            /// <summary>
            /// An entity is added only if its square touches both the query rectangle and this
            /// cell's bounds, so a stored entity that has moved out of the cell is skipped.
            /// </summary>
            internal void AddTo<T,TP>(Rect rect, ICollection<T> to, TP predicate) where TP : struct,IAOIPredicator<T> where T : class,IMovable
            {
                float x = rect.x, y = rect.y, xMax = rect.xMax, yMax = rect.yMax;
                IMovable o;
                for (int i = 0; i < _objects.Count; i++)
                {
                    o = _objects[i];
                    if(!overlap(x, y, xMax, yMax, o)) continue;
                    if(!overlap(_x, _y, _xMax, _yMax, o)) continue;
                    var e = o as T;
                    if(e == null || !predicate.Check(e)) continue;
                    to.Add(e);
                }
            }

            private static bool overlap(float x, float y, float xMax, float yMax, IMovable o)
            {
                Vector3 pos = o.position;
                float rr = o.radius;
                // Entities are tested as squares in the x/z plane, centred on the position with
                // half-size equal to the radius.
                return overlap(x, y, xMax, yMax, pos.x - rr, pos.z - rr, pos.x + rr, pos.z + rr);
            }
            private static bool overlap(float ax, float ay, float amx, float amy, float bx, float by, float bmx, float bmy)
            {
                // Edges count on the low side only: a box whose right edge equals the rectangle's
                // left edge (bmx == ax) overlaps, but one starting exactly at the right edge (bx
                // == amx) does not.
                return bmx >= ax && bx < amx && bmy >= ay && by < amy;
            }

            public void Remove(IMovable entity)
            {
                _objects.Remove(entity);
            }

            internal void Release()
            {
                _objects.Clear();
                pool.Release(this);
            }
        }
    }
}
