using pure.native;

namespace game.native
{
    /// <summary>
    /// Native module start of the hot assembly: makes sure the platform bridge is there before the
    /// start form is sent.
    /// </summary>
    public static class HotfixNative
    {
        public static void Start()
        {
            if (NativeManager.native == null)
            {
                NativeManager.Start();
            }
        }
    }
}
