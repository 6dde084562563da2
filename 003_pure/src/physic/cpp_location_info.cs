/*
 * Native-layout mirror of NavLocationInfo, passed by ref to nav_get_location_info and
 * tile_get_location_info. Field order defines the layout the native side reads. It converts both
 * ways implicitly.
 */
using UnityEngine;

namespace pure.physic
{
    public struct cpp_location_info
    {
        cpp_vector3 pos;

        int triangle;

        /// <summary>
        /// Any nonzero value reads as true, and true is always written back as 1.
        /// </summary>
        short passable;

        short layer;

        public static implicit operator NavLocationInfo(cpp_location_info v) =>
            new NavLocationInfo()
            {
                pos      = v.pos,
                layer    = v.layer,
                passable = v.passable != 0,
                triangle = v.triangle,
            };

        public static implicit operator cpp_location_info(NavLocationInfo v) =>
            new cpp_location_info()
            {
                pos      = v.pos,
                layer    = v.layer,
                passable = (short)(v.passable? 1 : 0),
                triangle = v.triangle,
            };
    }
}
