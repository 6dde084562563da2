/*
 * Sets up an entity's complex renderer. It attaches a new ComplexRenderer configured from this
 * action's angle, mirror and camera-facing fields, hides and removes any single renderer already
 * present, then fills the new renderer with children. The Simple type adds one child named by the
 * property field. The Complex type runs each child node of this action between BeginAdd and EndAdd
 * so that they add their own renderers. The action completes during start.
 */
using System;
using game.ai.entity;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.utils.memory;
using UnityEngine;

namespace game.ai.machine
{
    [CpxAction("aiInitRenderer")]
    public class AIAct_InitRenderer : CpxAction
    {
        public string property;
        public int supportAngle;
        public int angleOffset;
        public bool mirror;
        public float mirrorSector;
        public bool faceCamera;
        public float faceCameraOffsetY;
        public RendererType type;
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var c = GetContext<RpxZero>(input);
            c.status = pure.database.tree.CompStatus.COMPLETE;

            IModelEntity e = input.GetEntity<IModelEntity>();
            var cr = e.Attach(new ComplexRenderer());
            // Visibility is copied from the entity at this moment.
            cr.visible = e.visible;
            cr.mirror = mirror;
            cr.supportAngle = supportAngle;
            cr.angleOffset = angleOffset;
            cr.mirrorSector = mirrorSector;
            cr.faceCamera = faceCamera;
            cr.faceCameraOffsetY = faceCameraOffsetY;

            var single = e.GetAttach<SingleRenderer>();
            if (single!=null)
            {
                // The old model is hidden before detaching so it is not left showing beside the
                // new renderer.
                GameObjectUtils.SetActive(single.model, false);
                e.Detach(single);
            }

            switch (type)
            {
                case RendererType.Simple:
                    add_simple(cr);
                    break;

                case RendererType.Complex:
                    // BeginAdd is given the child count, and the children add to the renderer
                    // attached above.
                    cr.BeginAdd(numChildren);
                    for (var i = 0; i < numChildren; i++)
                    {
                        var ia = GetChildAt(i);
                        // Each child node is run directly, and its returned status is not checked.
                        ia.Update(input,output);
                    }
                    cr.EndAdd();
                    break;

                default: throw new ArgumentOutOfRangeException();
            }
        }

        private void add_simple(ComplexRenderer cr)
        {
            // Adds one child with no bone requirement and an empty support list.
            cr.BeginAdd(1);
            var child = new ChildRenderer
            {
                name = property, boneMode = BoneBundleMode.None, requireBone = string.Empty,
                support = pure.database.ZeroBuffer<string>.Buffer
            };
            cr.Add(child);
            cr.EndAdd();
        }

        protected override pure.behavior.BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return pure.behavior.BehaviorStatus.Failure;
        }
    }
}
