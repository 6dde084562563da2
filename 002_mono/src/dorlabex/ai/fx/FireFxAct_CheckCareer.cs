using game.ai.firefx;
using pure.behavior;
using pure.database.tree;

namespace dorlabex.ai.fx
{
    /// <summary>
    /// Succeeds when "the caster's career is careerId" equals value, else fails; decided at start.
    /// A caster without data has career 0.
    /// </summary>
    public sealed class FireFxAct_CheckCareer : FirefxAction
    {
        public int careerId;
        public bool value;

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var data   = input.host?.data;
            var career = data != null ? data.careerId : 0;
            GetContext<DefaultContext>(input).status = (career == careerId) == value ? CompStatus.COMPLETE : CompStatus.FAILURE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            return GetContext<DefaultContext>(input).status.Get();
        }
    }
}
