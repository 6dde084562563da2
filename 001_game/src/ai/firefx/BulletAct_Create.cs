/*
 * When an asset is given, attaches a BulletRenderer for it to the bullet and copies the mirror,
 * camera-facing and angle settings onto that renderer. The action completes inside OnStart, and
 * OnUpdate always reports Success, so it finishes on its first update.
 */
using UnityEngine;

using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.utils.fileTools;
using pure.utils.memory;

using game.ai.entity;
using game.ai.firefx;
using game.mono.animator;
using game.physic;

namespace game.ai.firefx
{
	public class BulletAct_Create : BulletAction
    {
        public string asset;

        public bool mirror;
        public float mirrorSector;
        public bool faceCamera;
        public int supportAngle;
        public float angleOffset;

        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);

            // An empty or null asset attaches nothing, but the action still completes.
            if (!string.IsNullOrEmpty(asset))
            {
                BulletRenderer board = input.bullet.Attach<BulletRenderer>(new BulletRenderer(asset));
                board.mirror = mirror;
                board.mirrorSector = mirrorSector;
                board.faceCamera = faceCamera;
                board.supportAngle = supportAngle;
                board.angleOffset = angleOffset;
            }
            ctx.status = CompStatus.COMPLETE;
        }

		protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
