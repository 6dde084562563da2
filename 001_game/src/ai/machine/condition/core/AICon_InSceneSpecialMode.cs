/*
 * Condition that ignores the entity and checks whether the global scene special mode flags share
 * any bit with mode, compared with compare.
 */
using game.scene;
using pure.stateMachine.machine;

namespace game.ai.machine.condition.core
{
    [CpxCondition("ai:inSceneSpecialMode")]
    public class AICon_InSceneSpecialMode : CpxCondition
    {
        public SceneSpecialMode mode;
        public bool compare;

        protected override bool CheckValidate(in TransitionContext ctx)
        {
            var inMode = (SceneManager.specialMode & mode) != 0;
            return inMode == compare;
        }
    }
}
