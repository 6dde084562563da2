/*
 * Scene-tree action that applies one animator change at start and then waits. The change is made
 * before any mode check, so it happens even in Quick mode; a duration of exactly zero or Quick
 * mode ends the run at once, otherwise it lasts until input.now passes the stored due time.
 * OnResume reapplies the change only for a run that had already finished.
 */
using game.ai.entity;
using game.manager;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.utils.animation;
using pure.utils.debug;
using UnityEngine;

namespace game.ai.scenetree
{
    /// <summary>
    /// Either plays an animation (Play) or sets an animator parameter, on the host or, with
    /// forHost, on the camera's follow target. It then holds for duration seconds.
    /// </summary>
    [Tree("scene:optAnim")]
    public sealed class SceneAct_Animation : SceneActBase
    {
        public AnimatorActionType actionType;
        public int                anim;
        public int                paramName;
        public AnimatorControllerParameterType paramType;

        public float paramValue;

        public AnimatorPart animPart;

        public string bone;

        public float duration;

        public bool forHost;
        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            set_anim(input);
            var ctx = GetContext<Context>(input);
            // Equals(0) is an exact test, so any non-zero duration, however small, still runs for
            // at least one update.
            if (duration.Equals(0) || input.mode == ProcessMode.Quick)
            {
                ctx.status = (CompStatus.FAILURE);
                return;
            }
            ctx.status = (CompStatus.RUNING);
            // For example now 10.0 and duration 1.5 give a due time of 11.5; the first update with
            // now above 11.5 ends the run.
            ctx.duetime = input.now + duration;
        }

        private void set_anim(SceneInput input)
        {
            // If the follow target is not an IModelEntity the cast yields null and nothing is
            // changed.
            var entity = forHost ? SceneCenter.followTarget as IModelEntity : input.host;
            if (entity != null)
            {
                // Play uses anim only; every other action type sets parameter paramName, of type
                // paramType, to paramValue.
                if (actionType == AnimatorActionType.Play)
                {
                    AnimatorPlayJob job = new AnimatorPlayJob();
                    job.Call(entity, anim);
                }
                else
                {
                    AnimatorSetJob job = new AnimatorSetJob();
                    job.Call(entity, paramName, paramType, paramValue);
                }
            }
        }

        protected override void OnResume(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.status == (CompStatus.FAILURE))
            {
                set_anim(input);
            }
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.status == (CompStatus.RUNING) && input.now > ctx.duetime)
            {
                ctx.status = (CompStatus.FAILURE);
            }

            // Checked after the timer so a switch to Quick mode also ends a run that is still
            // waiting.
            if (input.mode == ProcessMode.Quick)
            {
                ctx.status = (CompStatus.FAILURE);
            }

            return ctx.status == (CompStatus.FAILURE) ? BehaviorStatus.Failure : BehaviorStatus.Success;
        }

        private class Context : BTContext
        {
            internal double duetime;

            protected override void Clean()
            {
                base.Clean();
                duetime = 0;
            }
        }
    }
}
