/*
 * Bullet action that asks a bounce emitter, when the bullet came from one, to bounce once at
 * start, then succeeds at once. For any other emitter it only marks itself complete.
 */
using UnityEngine;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.mathTools;
using game.physic;

namespace game.ai.firefx
{
    [TreeAttribute("fxb:bounce", ScriptUsage.BulletAction)]
    public sealed class BulletAct_Bounce : BulletAction
    {
        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var be = input.emit as BulletEmitter_Bounce;
            be?.Bounce(input, output);
            var ctx = GetContext<DefaultContext>(input);
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
