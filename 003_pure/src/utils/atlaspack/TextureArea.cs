/*
 * Describes one rectangle to pack. Its size goes in; RectPack writes back x, y and status Done,
 * and id passes through unchanged. CppRectPack hands arrays of it to native code by pointer, so
 * its field order is part of that contract.
 */
using UnityEngine;

namespace pure.utils.atlaspack
{
    public struct TextureArea
    {
        public enum Status
        {
            Nothing,Done
        }
        public int id;
        public Status status;
        public int x, y, width, height;

        public TextureArea(int w=0,int h = 0, int id = 0)
        {
            this.id = id;
            this.status = Status.Nothing;
            this.x = 0;
            this.y = 0;
            this.width = w;
            this.height = h;
        }

        public static implicit operator Rect(TextureArea v)
        {
            return new Rect(v.x, v.y, v.width, v.height);
        }

        public override string ToString()
        {
            return string.Format("TA[ID:{0},X:{1},Y:{2},W:{3},H:{4}]",id,x,y,width,height);
        }
    }
}
