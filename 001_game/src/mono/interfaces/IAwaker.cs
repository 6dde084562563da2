/*
 * Implemented by objects that need a callback when a scene starts.
 */
namespace game.mono.interfaces {
    public interface IAwaker {
        void OnSceneStart();
    }

}
