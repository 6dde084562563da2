/*
 * Turns a host entity to face a target object, either once or continuously. OnStart picks the host
 * and resolves the target, then faces it. With RunMode.Forever outside quick mode, OnUpdate
 * re-faces the host whenever the target's position changes, until quick mode ends it.
 */
using System;
using game.ai.entity;
using game.manager;
using game.physic;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using UnityEngine;

namespace game.ai.scenetree
{
    [TreeAttribute("scene:lookAt")]
    public sealed class SceneAct_LookAt : SceneActBase
    {
        #region struct Context

        class Context : BTContext
        {
            public Vector3 position;
            public IModelEntity host;
            public object target;

            /// <summary>
            /// Returns the position of a live GameObject or an IMovable target. Any other target
            /// yields Vector3.zero.
            /// </summary>
            public Vector3 Get()
            {
                var go = target as GameObject;
                // A destroyed GameObject keeps the last known position.
                if ((object) go != null) return go != null ? go.transform.position : position;
                var movable = target as IMovable;
                return movable != null ? movable.position : Vector3.zero;
            }

            protected override void Clean()
            {
                base.Clean();
                host = null;
                target = null;
            }
        }


        #endregion

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            // With forHost set, SceneCenter.followTarget is used instead of the input host and
            // must be an IModelEntity for the cast.
            ctx.host = forHost ? (IModelEntity)SceneCenter.followTarget : input.host;
            if (!targetObj.TryGet(ctx.host, out ctx.target))
            {
                // A missing target throws instead of failing the node.
                throw new Exception("not target found :" + ctx.host.name);
            }

            ctx.position = ctx.Get();
            ctx.host.LookAt(ctx.position);

            if (input.mode == ProcessMode.Quick)
            {
                ctx.status = CompStatus.COMPLETE;
            }
            else
            {
                ctx.status = runMode == RunMode.Forever ? CompStatus.RUNING : CompStatus.COMPLETE;
            }
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.RUNING)
            {
                var position = ctx.Get();
                // Unity's Vector3 inequality is approximate, so very small movements do not
                // trigger a new LookAt.
                if (position != ctx.position)
                {
                    ctx.host.LookAt(position);
                    ctx.position = position;
                }

                if (input.mode == ProcessMode.Quick)
                {
                    ctx.status = CompStatus.COMPLETE;//快进模式下马上停止等等逻辑
                }
            }

            // Only COMPLETE gives Success; a Forever look keeps returning Running.
            return ctx.status != CompStatus.COMPLETE ? BehaviorStatus.Running : BehaviorStatus.Success;
        }

        #region 参数

        public TargetObject targetObj;
        public RunMode runMode;
        public bool forHost;

        #endregion
    }
}
