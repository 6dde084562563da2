namespace pure.stateMachine
{
    /// <summary>
    /// An entity auxiliary that the entity ticks each frame with the current time.
    /// </summary>
    public interface IAuxInternalTick : IAuxiliary, pure.ticker.ITicker
    {
    }
}
