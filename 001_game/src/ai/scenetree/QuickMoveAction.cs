namespace game.ai.scenetree
{
    /// <summary>
    /// A quick move handed to Aux_QuickMove: the scene tree that performs it.
    /// </summary>
    public class QuickMoveAction
    {
        public SceneActRoot root;
    }
}
