/*
 * A target platform tag; Unknown is 0, so an unset field reads as Unknown.
 */
namespace game.entry
{

    public enum AppAbi
    {
        Unknown,
        Windown,
        Android,
        IOS
    }
}
