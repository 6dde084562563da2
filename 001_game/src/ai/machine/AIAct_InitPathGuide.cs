#if !PATH_DRIVEN
using game.ai.auxliliary;
using game.ai.entity;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace game.ai.machine
{
    [CpxAction("aiInitPathGuide",  pure.assetdb.ScriptUsage.Any)]
    public class AIAct_InitPathGuide : CpxAction
    {
        public string prefab;
        public float interval;
        public float threshold;
        public float angel;
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var c = GetContext<RpxZero>(input);
            c.status = CompStatus.COMPLETE;

            if (!AssetUtils.Contains<UnityEngine.GameObject>(prefab)) {
                pure.utils.debug.GlobalLogger.Error("Guide Prefab " + prefab + " lost");
                return;
            }
            var e = input.GetEntity<IModelEntity>();
            e.Attach(new Aux_GuideArrow(prefab, interval, threshold, angel));
        }
        protected override pure.behavior.BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return BehaviorStatus.Failure;
        }
    }
}
#endif
