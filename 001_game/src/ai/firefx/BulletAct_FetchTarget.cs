/*
 * Copies the host's stored target of the configured type onto the bullet when the action starts,
 * and finishes at once.
 */
using game.ai.entity;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;

namespace game.ai.firefx
{
    [TreeAttribute("fbx:fetchTarget", ScriptUsage.NIL)]
    public class BulletAct_FetchTarget : BulletAction
    {
        public TargetType targetType;

        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            input.bullet.target = input.host.targets.Get( targetType );
            // The action is already complete at start, and OnUpdate returns Success without
            // checking anything.
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
