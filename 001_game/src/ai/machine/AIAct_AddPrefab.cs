/*
 * Attaches an AuxRenderer, built from the prefab, body and bone fields and shifted by offset, to
 * the entity's model when the action starts. On each update it reports the status held in the
 * per-input Context. The renderer is kept in that Context so OnStop can detach it when
 * removeAsExit is set.
 */
using UnityEngine;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;
using game.ai.entity;

namespace game.ai.machine
{
    [CpxAction("ai:addPrefab")]
    public class AIAct_AddPrefab : CpxAction
    {
        public string body;
        public string bone;
        public string prefab;
        public Vector3 offset;
        /// <summary>
        /// When false, OnStop leaves the renderer attached after the action ends, and Clean only
        /// drops the Context's reference to it.
        /// </summary>
        public bool removeAsExit;
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            Context ctx = GetContext<Context>(input);
            // Nothing shown changes this status after OnStart, so every update returns the value
            // set here.
            ctx.status = (CompStatus.RUNING);
            ctx.renderer = new AuxRenderer(prefab, body, bone, double.MaxValue);
            ctx.renderer.offset = offset;
            IModelEntity m = input.GetEntity<IModelEntity>();
            m.Attach<AuxRenderer>(ctx.renderer);
        }
        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return GetContext<Context>(input).status.Get();
        }
        protected override void OnStop(CpxInput input, CpxOutput output)
        {
            Context ctx = GetContext<Context>(input);
            if (removeAsExit)
            {
                AuxRenderer a = ctx.renderer;
                IModelEntity m = input.GetEntity<IModelEntity>();
                if (a != null)
                {
                    m.Detach<AuxRenderer>(a);
                }
                ctx.renderer = null;
            }
        }

        private class Context : RpxContext
        {
            public AuxRenderer renderer;
            protected override void Clean()
            {
                renderer = null;
            }
        }
    }
}
