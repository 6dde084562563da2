/*
 * Pairs an action type with a target entity id. target resolves the id through EntityManager.Find
 * on every read rather than storing the entity.
 */
namespace game.ai.personality.actions
{
    using game.ai.entity;
    using game.manager;
    using mono.data;

    public struct ThinkResult
    {
        public readonly ActionType action;
        public readonly long targetId;
        public IModelEntity target
        {
            get
            {
                return EntityManager.Find<IModelEntity>(targetId);
            }
        }
        public ThinkResult(long id, ActionType type)
        {
            this.action = type;
            this.targetId = id;
        }
    }
}
