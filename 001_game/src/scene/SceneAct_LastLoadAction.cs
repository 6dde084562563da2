/*
 * Marks the scene entity as running on start and then keeps the action in the running state. Once
 * duration has elapsed on the input clock, each update applies the configured async upload buffer
 * size and time slice to Unity's QualitySettings.
 */
using pure.behavior;
using pure.database.tree;
using pure.stateMachine.machine;
using UnityEngine;

namespace game.scene
{
    [CpxAction("sce:lastLoadAction")]
    public class SceneAct_LastLoadAction : CpxAction
    {
        public float duration;
        public int asyncUploadBufferSize;
        public int asyncUploadTimeSlice;

        class Context : RpxContext
        {
            public double time;
        }
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ent = input.GetEntity<SceneEntity>();
            ent.Print("SceneAct_LastLoadAction OnStart");
            
            var ctx = GetContext<Context>(input);
            ent.runing = true;
            ctx.status = CompStatus.COMPLETE;


            ctx.time = input.now;
            ctx.status = CompStatus.RUNING;
        }
        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            // Before duration passes nothing is applied; afterwards both quality values are
            // written again on each update.
            if(ctx.status == CompStatus.RUNING && input.now - ctx.time >= duration)
            {
                QualitySettings.asyncUploadBufferSize = asyncUploadBufferSize;
                QualitySettings.asyncUploadTimeSlice = asyncUploadTimeSlice;
            }
            return ctx.status.Get();
        }
    }
}
