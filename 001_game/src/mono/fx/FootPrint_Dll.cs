namespace game.mono.fx
{
    /// <summary>
    /// Foot prints an entity leaves: one quad per step.
    /// </summary>
    public abstract class FootPrint_Dll : FxTrailBase
    {
        protected FootPrint_Dll()
        {
            step = 0.6f;
            width = 0.3f;
            length = 0.5f;
        }
    }
}
