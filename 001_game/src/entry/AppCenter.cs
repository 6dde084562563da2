using game.entry;

namespace game.central {
    /// <summary>
    /// Where the running game entity is published: the activity sets it before binding, and the
    /// entry tasks and the login read it.
    /// </summary>
    public static class AppCenter {
        public static GameEntity entity;
    }
}
