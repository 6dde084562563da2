namespace game.net
{
    /// <summary>
    /// Network module start of the hot assembly: asset bundle requests go through the hot-fix
    /// bundle loader from here on.
    /// </summary>
    public static class HotfixNet
    {
        static bool s_started;

        public static void Start()
        {
            if (!s_started)
            {
                s_started = true;
                game.ai.HotFixBundleLoader.Replace();
            }
        }
    }
}
