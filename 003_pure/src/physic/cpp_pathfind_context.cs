/*
 * Native-layout mirror of PathFindContext, passed by value to the path-finding calls; field order
 * defines its layout, and it is built implicitly from a PathFindContext.
 */
using UnityEngine;

namespace pure.physic
{
    public struct cpp_pathfind_context
    {
        public cpp_vector3 src;

        public cpp_vector3 dst;

        public float radius;

        public int loopAdd;


        public static implicit operator cpp_pathfind_context(PathFindContext v) =>
            new cpp_pathfind_context()
            {
                src     = v.source,
                dst     = v.destiny,
                radius  = v.radius,
                loopAdd = v.loopAdd,
            };
    }
}
