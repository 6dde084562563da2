/*
 * Base interface for entry tasks, each of which exposes an integer indent level.
 */
namespace game.entry
{
    public interface ITreeTask
    {
        int indent { get; }
    }
}
