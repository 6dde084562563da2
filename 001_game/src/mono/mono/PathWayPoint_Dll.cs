using System.Collections.Generic;
using pure.utils.tween;
using UnityEngine;

namespace game.mono.mono
{
    /// <summary>
    /// A path of way points, kept local to this object; the positions handed out are in world
    /// space.
    /// </summary>
    public abstract class PathWayPoint_Dll : MonoBehaviour
    {
        /// <summary>
        /// The id the scripts know this path by (told to Lua when an NPC finishes it).
        /// </summary>
        public int id;
        public EasePathType type = EasePathType.LINE;
        public List<Vector3> paths = new List<Vector3>();

        public Vector3 headPos => transform.TransformPoint(paths[0]);
        public Vector3 tailPos => transform.TransformPoint(paths[paths.Count - 1]);

        /// <summary>
        /// Head to tail when forward, else tail to head.
        /// </summary>
        public Vector3[] GetWaypoint3D(bool forward)
        {
            var ret = new Vector3[paths.Count];
            for (var i = 0; i < ret.Length; i++)
            {
                ret[i] = transform.TransformPoint(paths[forward ? i : ret.Length - 1 - i]);
            }
            return ret;
        }
    }
}
