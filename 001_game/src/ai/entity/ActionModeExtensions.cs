using game.mono.data;

namespace game.ai.entity
{
    /// <summary>
    /// Questions asked of an entity's action mode.
    /// </summary>
    public static class ActionModeExtensions
    {
        /// <summary>
        /// Dead, fake-dead and inactive entities cannot be seen or focused.
        /// </summary>
        public static bool DontSee(this ActionMode mode)
        {
            return mode == ActionMode.Dead || mode == ActionMode.FakeDead || mode == ActionMode.InActivate;
        }

        public static bool inAttack(this ActionMode mode)
        {
            return mode == ActionMode.Attack;
        }
    }
}
