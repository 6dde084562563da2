/*
 * Gives login steps the GameLogin currently running, through entity.login.
 */
namespace game.entry {
    internal abstract class GameLoginTask : GameTask {
        internal GameLogin main => entity.login;
    }
}
