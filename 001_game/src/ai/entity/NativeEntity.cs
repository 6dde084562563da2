/*
 * Concrete ModelEntity with an empty OnInitialized hook. MountRenderer's temporary entities derive
 * from it.
 */
namespace game.ai.entity
{
    public class NativeEntity : ModelEntity
    {
        public override void OnInitialized()
        {
        }
    }
}
