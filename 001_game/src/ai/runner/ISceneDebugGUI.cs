/*
 * A single-method hook for drawing scene debug GUI.
 */
namespace game.ai.runner
{
    public interface ISceneDebugGUI
    {
        void Draw();
    }
}
