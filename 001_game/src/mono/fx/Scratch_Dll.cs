namespace game.mono.fx
{
    /// <summary>
    /// Scratch marks an entity drags over the ground: close quads along its way.
    /// </summary>
    public abstract class Scratch_Dll : FxTrailBase
    {
        protected Scratch_Dll()
        {
            step = 0.15f;
            width = 0.5f;
            length = 0.3f;
        }
    }
}
