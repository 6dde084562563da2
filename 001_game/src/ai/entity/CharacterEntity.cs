using pure.stateMachine;

namespace game.ai.entity
{
    /// <summary>
    /// Model entity whose initialization hook does nothing.
    /// </summary>
    public sealed class CharacterEntity : ModelEntity
    {
        public override void OnInitialized()
        {
        }
    }
}
