/*
 * Adds one child renderer, built from this action's fields, to the entity's complex renderer and
 * records its name in the entity's render collection. The type field chooses which renderer class
 * is built. All three classes receive the same name, bone, support, replace and setting values.
 */
using game.ai.entity;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace game.ai.machine
{
    [CpxAction("aiInitChildRenderer")]
    public class AIAct_InitChildRenderer : CpxAction
    {
        public string name;
        public string requireBone;
        public BoneBundleMode boneMode;
        public string[] support;
        public string[] replace;
        public ChildRendererType type;
        public ChildRendererSetting setting;
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var e = input.GetEntity<IModelEntity>();
            // Assumes a ComplexRenderer is already attached to the entity.
            var cr = e.GetAttach<ComplexRenderer>();
            var r = get_renderer();
            cr.Add(r);
            // The recorded name is the one set on the built renderer, which is the name field.
            e.renderCollection.Add(r.name);
        }

        private IChildRenderer get_renderer()
        {
            // Simple, Combine and Mount differ only in the class created; the field copy is the
            // same in each case.
            switch (type)
            {
                case ChildRendererType.Simple:
                {
                    return new ChildRenderer {name = name, requireBone = requireBone,boneMode = boneMode, support = support, replace = replace, setting = setting};
                }
                case ChildRendererType.Combine:
                {
                    return new CombineChildRenderer {name = name,requireBone = requireBone, boneMode = boneMode, support = support,setting = setting,replace = replace};
                }
                case ChildRendererType.Mount: {
                    return new MountRenderer {name = name,requireBone = requireBone, boneMode = boneMode, support = support,setting = setting,replace = replace};
                }
                // An unknown renderer type throws instead of adding nothing.
                default: throw new System.ArgumentOutOfRangeException();
            }
        }

        protected override pure.behavior.BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return pure.behavior.BehaviorStatus.Failure;
        }
    }
}
