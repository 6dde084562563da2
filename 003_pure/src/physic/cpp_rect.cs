/*
 * Native-layout rectangle with fields x, y, w, h in that order, converting implicitly both ways
 * with Unity's Rect through width and height.
 */
using UnityEngine;

namespace pure.physic
{
    public struct cpp_rect
    {
        internal float x;

        internal float y;

        internal float w;

        internal float h;


        public static implicit operator cpp_rect(Rect v) =>
            new cpp_rect()
            {
                x = v.x,
                y = v.y,
                w = v.width,
                h = v.height,
            };

        public static implicit operator Rect(cpp_rect v) => new Rect(v.x, v.y, v.w, v.h);
    }
}
