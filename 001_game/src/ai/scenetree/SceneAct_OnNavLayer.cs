/*
 * Checks the target model's navigation layer on every tick against the layer parameter. The node
 * succeeds when being on that layer matches isOn. Otherwise it keeps waiting if untilSuccess is
 * set, or fails.
 */
using game.ai.entity;
using game.physic;
using pure.behavior;
using pure.database.tree;
using UnityEngine;

namespace game.ai.scenetree
{
    /// <summary>
    /// 检查角色所在的导航层，如果符合标准行为成功，如果标准不符合根据设置进行阻塞、失败操作
    /// </summary>
    [TreeAttribute("scene:onNavLayer")]
    public sealed class SceneAct_OnNavLayer : SceneActBase
    {
        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            // Only marks the node as running; the check happens in OnUpdate.
            ctx.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            IModelEntity model;
            // The return value is ignored; an unresolved model leaves model null and is handled
            // below.
            target.TryGet(input.host, out model);
            if (model != null)
            {
                var layer = model.navLayer;
                // For example, with layer 2 and isOn false, a model on layer 3 gives b false,
                // which matches isOn, so the node succeeds.
                var b = layer == this.layer;
                if (b == isOn)
                {
                    ctx.status = CompStatus.COMPLETE;
                }
                else
                {
                    if (untilSuccess)
                    {
                        ctx.status = CompStatus.RUNING;
                    }
                    else
                    {
                        ctx.status = CompStatus.FAILURE;
                    }
                }
            }
            else
            {
                // An unresolved target keeps the node running whatever untilSuccess says.
                ctx.status = CompStatus.RUNING;
            }

            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success :
                ctx.status == CompStatus.FAILURE ? BehaviorStatus.Failure : BehaviorStatus.Running;
        }

        #region 参数

        public TargetObject target;

        /// <summary>
        /// 导航层
        /// </summary>
        public int layer;

        /// <summary>
        /// 不满足条件一直等待
        /// </summary>
        public bool untilSuccess;

        /// <summary>
        /// 正必须在这个层里面，否则反
        /// </summary>
        public bool isOn;

        /// <summary>
        /// 要检测的角色
        /// </summary>
        public int npcId;

        #endregion
    }
}
