/*
 * Internal entry stages from Begin through SceneLoaded, with Exit last; only this assembly can see
 * the enum.
 */
namespace game.entry.mark
{
    internal enum EnterPhase
    {
        Begin,
        BeginLogin,
        CreateAccount,
        CloseNotice,
        StartGame,
        RotateVersion,
        CreateRole,
        SceneLoaded,

        Exit
    }
}
