using pure.stateMachine;
using pure.ticker;

namespace game.ai
{
    /// <summary>
    /// Auxiliary ticked by a global ticker (EntityManager.mainThread, HudManager) rather than by its
    /// entity.
    /// </summary>
    public interface IAuxGlobalTick : IAuxiliary, ITicker
    {
    }
}
