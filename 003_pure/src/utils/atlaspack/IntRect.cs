using System.Runtime.InteropServices;

namespace pure.utils.atlaspack
{
    /// <summary>
    /// A rectangle in whole pixels, laid out as the native packer takes it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct IntRect
    {
        public int x;
        public int y;
        public int width;
        public int height;

        public IntRect(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public int xMax => x + width;

        public int yMax => y + height;

        public override string ToString() => $"({x},{y},{width},{height})";
    }
}
