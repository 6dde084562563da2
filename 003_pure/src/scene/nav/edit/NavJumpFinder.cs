/*
 * Collects a jump route's points in a list taken from ListPool, along with its direction, path id
 * and end points. Reset empties it for reuse, and Dispose or the finalizer gives the list back to
 * the pool.
 */
using System;
using System.Collections.Generic;
using pure.physic;
using pure.utils.memory;
using UnityEngine;

namespace pure.scene.nav.edit
{

    public class NavJumpFinder : IDisposable
    {
        public const byte HEAD_TAIL = 0;
        public const byte TAIL_HEAD = 1;
        public NavJumpDir dir;
        public int pathId;
        public Vector3 from = Vector3.zero;
        public Vector3 to = Vector3.zero;
        public float duration;
        private List<Vector3> _path;

        public NavJumpFinder()
        {
            _path = ListPool<Vector3>.Get();
        }

        public void Reset()
        {
            _path.Clear();
            duration = 0;
            from.Set(0, 0, 0);
            to.Set(0, 0, 0);
        }

        public void AddPoint(Vector3 point){
            _path.Add(point);
        }

        /// <summary>
        /// Returns the pooled list itself rather than a copy, so callers see later AddPoint and
        /// Reset calls.
        /// </summary>
        public List<Vector3> GetPath(){
            return _path;
        }

        ~NavJumpFinder(){
            ReturnList();
        }

        /// <summary>
        /// Setting _path to null after release means the finalizer does nothing if Dispose already
        /// ran.
        /// </summary>
        private void ReturnList(){
            if(_path != null){
                ListPool<Vector3>.Release(_path);
                _path = null;
            }
        }

        public override string ToString ()
        {
            return $"NavJumpFinder ({pathId}:{dir})";
        }

        public void Dispose ()
        {
            ReturnList();
        }
    }
}
