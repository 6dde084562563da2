/*
 * Assigns mode to each entity chosen by the targetType flags: the host, the current target and the
 * preset target, in any combination. Selected entities that are missing or disposed are skipped.
 * The node finishes in OnStart, so OnUpdate just reports Success.
 */
using game.ai.entity;
using game.mono.data;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.utils.timeScale;

namespace game.ai.firefx
{
    [Tree("fx:npc_set_mode", ScriptUsage.Client)]
    public sealed class FireFxAct_SetMode : FirefxAction
    {
        public ActionMode mode;
        public SkillTargetMask targetType;
        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            // Each flag is tested on its own, so a mask with all three bits set can change up to
            // three entities.
            if ((targetType & SkillTargetMask.Self) != 0)
            {
                SetMode(input.host);
            }
            if ((targetType & SkillTargetMask.CurrentTarget) != 0)
            {
                SetMode(input.currentTarget);
            }
            if ((targetType & SkillTargetMask.MainTarget) != 0)
            {
                SetMode(input.presetTarget);
            }
            GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
        }

        /// <summary>
        /// A null or disposed entity is skipped, so a missing target leaves the others unaffected.
        /// </summary>
        void SetMode(IModelEntity en)
        {
            if (en != null && !en.isDisposed)
            {
                en.mode = mode;
            }
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
