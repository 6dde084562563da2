/*
 * Makes one entity look at another. Each is picked by a SkillTarget value: the host, the input's
 * current target, or its preset target. The turn happens only when both resolve to non-null
 * entities, and an unlisted SkillTarget throws from get_entity. After a successful resolve, the
 * node completes in OnStart whether or not the turn happened.
 */
using game.ai.entity;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;

namespace game.ai.firefx
{
    [Tree("fx:lookAtTarget", ScriptUsage.PluginExecute)]
    public sealed class FireFxAct_LookAtTarget : FirefxAction
    {
        public SkillTarget me;
        public SkillTarget target;

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);

            var meEntity = get_entity(me, input);
            var dstEntity = get_entity(target, input);
            if (meEntity != null && dstEntity != null)
            {
                meEntity.LookAt(dstEntity);
            }
            
            ctx.status = CompStatus.COMPLETE;
        }

        private static IModelEntity get_entity(SkillTarget t, FireFxInput i)
        {
            IModelEntity meEntity;
            switch (t)
            {
                case SkillTarget.Self:
                    meEntity = i.host;
                    break;
                case SkillTarget.CurrentTarget:
                    meEntity = i.currentTarget;
                    break;
                case SkillTarget.MainTarget:
                    meEntity = i.presetTarget;
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }

            return meEntity;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
