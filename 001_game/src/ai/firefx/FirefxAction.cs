using pure.behavior;

namespace game.ai.firefx
{
    /// <summary>
    /// Base of the fx:* nodes: a behaviour tree node run on a skill's FireFxInput and FireFxOutput.
    /// </summary>
    public abstract class FirefxAction : BehaviorTree<FireFxInput, FireFxOutput>
    {
    }
}
