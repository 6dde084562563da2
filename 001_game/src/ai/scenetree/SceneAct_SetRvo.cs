/*
 * Updates selected physics flags on the host. The action field is a bitmask that chooses which of
 * the four flags are overwritten, and the others keep their current values. The status is read,
 * changed and assigned back, and the action completes at once.
 */
using pure.behavior;
using pure.database.tree;
using pure.physic;

namespace game.ai.scenetree
{
    [TreeAttribute("scene:setRvo")]
    public sealed class SceneAct_SetRvo : SceneActBase
    {
        public PhysicMode action;
        public bool useGravity;
        public bool useGeometry;
        public bool useRvo;
        public bool useCollide;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            var old = input.host.physicStatus;
            // Example: action UseGravity | UseRvo changes only useGravity and useRvo and leaves
            // useGeometry and useCollide as they were.
            if ((action & PhysicMode.UseGravity) == PhysicMode.UseGravity)
            {
                old.useGravity = useGravity;
            }

            if ((action & PhysicMode.UseGeometry) == PhysicMode.UseGeometry)
            {
                old.useGeometry = useGeometry;
            }

            if ((action & PhysicMode.UseRvo) == PhysicMode.UseRvo)
            {
                old.useRvo = useRvo;
            }

            if ((action & PhysicMode.UseCollide) == PhysicMode.UseCollide)
            {
                old.useCollide = useCollide;
            }

            // Assigning the status back applies all selected changes in a single write.
            input.host.physicStatus = old;
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
