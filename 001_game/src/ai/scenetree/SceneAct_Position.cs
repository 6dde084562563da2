/*
 * Moves the host, or the follow target, to a scene object's position in a single step. When the
 * camera is following the moved entity, the camera is moved to the same point.
 */
using pure.behavior;
using pure.database.tree;
using pure.physic;
using pure.utils.debug;
using pure.utils.memory;
using UnityEngine;

namespace game.ai.scenetree
{
    [TreeAttribute("scene:actPosition")]
    public sealed class SceneAct_Position : SceneActBase
    {
        public int location;
        public bool forHost;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            var locOBj = GameObjectUtils.InstanceIdToObject<GameObject>(location);
            // An unresolved id sets FAILURE, which OnUpdate reports as Failure.
            if (!locOBj)
            {
                GlobalLogger.Error($"InstanceId {location} is not a gameObject");
                ctx.status = CompStatus.FAILURE;
                return;
            }

            var mover = forHost ? game.manager.SceneCenter.followTarget : input.host;
            var pos = locOBj.transform.position;
            mover.MoveTo(pos);
            // Moving the camera as well keeps the view on the moved entity instead of leaving it
            // at the old spot.
            if(mover == game.manager.SceneCenter.camCtrl.currentTarget)
            {
                game.manager.SceneCenter.camCtrl.MoveTo(pos);
            }

            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            // Any status other than COMPLETE reports Failure.
            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Failure;
        }
    }
}
