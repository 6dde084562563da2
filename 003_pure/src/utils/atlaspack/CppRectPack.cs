/*
 * Wraps a native rectangle packer from the gamecppDll library behind the IRectPack interface. The
 * constructor creates the native packer and keeps its handle in _ptr. Every other call checks that
 * handle first, so after Dispose or finalization the methods return defaults, except Pack, which
 * throws. Callers fill TextureArea arrays, which are pinned and passed to the native side by
 * pointer. Static comparers offer descending sorts by height or width, chosen by RectPackMethod.
 */
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using pure.utils.mathTools;

namespace pure.utils.atlaspack
{
    public class CppRectPack : IRectPack
    {
        [DllImport("gamecppDll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr rectpack_create(int width, int height, int padding);

        [DllImport("gamecppDll", CallingConvention = CallingConvention.Cdecl)]
        static extern int rectpack_delete(IntPtr ptr);

        [DllImport("gamecppDll", CallingConvention = CallingConvention.Cdecl)]
        static extern int rectpack_reset(IntPtr         ptr, int width, int height, int padding);
        [DllImport("gamecppDll", CallingConvention = CallingConvention.Cdecl)]
        static extern int rectpack_clear(IntPtr         ptr);
        [DllImport("gamecppDll", CallingConvention = CallingConvention.Cdecl)]
        static extern int rectpack_getpacksize(IntPtr   ptr, ref int width, ref int height);
        [DllImport("gamecppDll", CallingConvention = CallingConvention.Cdecl)]
        static extern unsafe int rectpack_pack(IntPtr          ptr,  TextureArea*   infos, ref int size);
        [DllImport("gamecppDll", CallingConvention = CallingConvention.Cdecl)]
        static extern int rectpack_removeblock(IntPtr   ptr, ref IntRect rect);
        [DllImport("gamecppDll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int rectpack_setmethod(IntPtr ptr, int method);
        [DllImport("gamecppDll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int rectpack_getcount(IntPtr ptr);

        public int width { get; private set; }
        public int height { get; private set; }

        public RectPackMethod method {
            get { return _method; }
            set
            {
                // Only a changed value reaches the native side. _method starts at the enum's
                // default and the constructor sends nothing, so the native packer keeps its own
                // initial method until a different value is set.
                if (_method != value)
                {
                    _method = value;
                    if(_ptr!=IntPtr.Zero)
                        rectpack_setmethod(_ptr, (int) value);
                }
            }
        }
        IntPtr _ptr;
        int _padding;
        RectPackMethod _method;

        public int count
        {
            get {
                if (_ptr == IntPtr.Zero)
                    return 0;
               return rectpack_getcount(_ptr); }
        }

        public static IComparer<TextureArea> SortByHeight = new CompareH();
        public static IComparer<TextureArea> SortByWidth = new CompareW();

        class CompareH : IComparer<TextureArea>
        {
            public int Compare(TextureArea x, TextureArea y)
            {
                // Orders tallest first; equal heights compare as 1, never 0.
                return x.height > y.height ? -1 : 1;
            }
        }
        class CompareW : IComparer<TextureArea>
        {
            public int Compare(TextureArea x, TextureArea y)
            {
                return x.width > y.width ? -1 : 1;
            }
        }

        public static IComparer<TextureArea> GetComparer(RectPackMethod method)
        {
            // YFirst sorts by height; every other method sorts by width.
            return method == RectPackMethod.YFirst ? SortByHeight : SortByWidth;
        }

        public static void Sort(List<TextureArea> list, RectPackMethod mode)
        {
            list.Sort(mode == RectPackMethod.YFirst ? SortByHeight : SortByWidth);
        }

        public static void Sort(TextureArea[] list,int size, RectPackMethod mode)
        {
            var comparer = mode == RectPackMethod.YFirst ? SortByHeight : SortByWidth;
            // Only the first size entries are sorted, so a partly filled buffer can be passed.
            Array.Sort(list, 0, size, comparer);
        }

        public CppRectPack(int w, int h, int p = 0)
        {

            // The handle in _ptr is owned by this object and released only through dispose.
            _ptr = rectpack_create(w, h, p);
            _padding = p;
            width = w;
            height = h;
        }

        public void Clear()
        {
            if(_ptr != IntPtr.Zero)
                rectpack_clear(_ptr);
        }

        public void Reset(int w, int h)
        {
            Reset(w, h, _padding);
        }

        public void Reset(int pad)
        {
            Reset(width, height, pad);
        }

        public void Reset(int w, int h, int pad)
        {
            // On a disposed packer nothing changes, not even the stored width, height and padding.
            if (_ptr != IntPtr.Zero)
            {
                rectpack_reset(_ptr, w, h, pad);
                this.width = w;
                this.height = h;
                this._padding = pad;
            }
        }

        public bool Pack(TextureArea[] image)
        {
            return Pack(image, image.Length);
        }
        unsafe public bool Pack(TextureArea* image, int size)
        {
            if (_ptr == IntPtr.Zero)
                throw new Exception("CppRectPack is disposed");
            // An empty batch returns false without calling the native side.
            if (size == 0)
                return false;

            // size is passed by reference, but any value written back is not read. A native result
            // of -1 becomes an exception, and the method returns true only when the native call
            // returns 1.
            var ret = rectpack_pack(_ptr, image, ref size);
            if (ret == -1)
                throw new Exception("CppRectPack pack error");
            return ret == 1;
        }

        public unsafe bool Pack(TextureArea[] image, int size)
        {
            // Pins the managed array so its elements can be read and written through the pointer
            // for the duration of the call.
            fixed (TextureArea* ptr = image)
           {
                return Pack(ptr, size);
           }
        }

        public bool Remove(IntRect rect, out IntRect merge)
        {
            merge = rect;
            if (_ptr == IntPtr.Zero) return false;
            // The native call may rewrite rect through the reference; that value is returned as
            // merge. The result is true whenever the handle is live, whatever the native call
            // returns.
            rectpack_removeblock(_ptr, ref rect);
            merge = rect;
            return true;
        }

        public bool GetPackedSize(out int w,out int h)
        {
            w = 0;h = 0;
            if(_ptr==IntPtr.Zero)       return false;
            rectpack_getpacksize(_ptr, ref w, ref h);
            return true;
        }

        public bool GetPowerPackSize(out int w, out int h)
        {
            if (GetPackedSize(out w, out h))
            {
                // Each side is rounded on its own through GetNextPow.
                w = w.GetNextPow();
                h = h.GetNextPow();
                return true;
            }
            return false;
        }

        void dispose()
        {
            if (_ptr != IntPtr.Zero)
            {
                // Zeroing the handle afterwards makes any later call a no-op.
                rectpack_delete(_ptr);
                _ptr = IntPtr.Zero;
            }
        }

        ~CppRectPack()
        {
            dispose();
        }
        public void Dispose()
        {
            dispose();
            // Suppresses the finalizer because the native packer is already released.
            GC.SuppressFinalize(this);
        }
    }
}
