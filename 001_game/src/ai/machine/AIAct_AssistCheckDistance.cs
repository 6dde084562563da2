/*
 * Keeps a follower in a distance band relative to its follow target by writing the ASSIST_CEOFF
 * machine parameter, and teleports the follower when it falls too far behind. The bands come from
 * the model's AssistData and are cached in the Context, which refreshes them whenever a different
 * AssistData object appears. OnUpdate always returns Failure, so the result is carried only by the
 * parameter and the sudden move.
 */
using UnityEngine;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;
using game.ai.entity;
using game.mono.data;
using game.physic;
using game.ai.client;

namespace game.ai.machine
{
    using pure.utils.debug;

    [CpxAction("ai:assistCheckDistance")]
    public class AIAct_AssistCheckDistance : CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            IModelEntity model = input.GetEntity<IModelEntity>();
            var t = model.targets.Get(TargetType.Follow);
            Context context = GetContext<Context>(input);

            context.SetFollowDistance (model.data.assist);

            // SetFollowDistance leaves followDistance unset when the assist data or its
            // determindDistance is null, and that is the case this throw reports.
            if (context.followDistance == null)
            {
                throw new System.Exception($"{model} [{model.name}],Assist_Data is null");
            }
            context.nextCeoff = -1;
            context.ceoff = -1;
            context.timeToMovenext = 0;
            context.target = t;
            context.status = CompStatus.RUNING;
        }
        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            tick(GetContext<Context>(input), input);
            return BehaviorStatus.Failure;
        }

        private static void tick(Context ctx, CpxInput input)
        {
            IModelEntity model = input.GetEntity<IModelEntity>();
            if (ctx.target == null)
            {
                ctx.target = model.targets.Get(TargetType.Follow);
            }
            if (ctx.target == null)
            {
                GlobalLogger.Error(model.name + " target lost");
                return;
            }
            AssistData a = model.data.assist;
            if (a == null)
            {
                return;
            }
            ctx.SetFollowDistance(a);
            Vector3 tp = ctx.target.position;
            Vector3 offset = tp - model.position;

            // Beyond the AssistData's OutRange, the follower is placed at CalcPosition beside the
            // target through the attached sender, if there is one. The band is then forced to 0
            // without waiting for the stand delay.
            if (offset.magnitude >= ctx.maxDistance)
            {
                tp = a.CalcPosition(model, ctx.target);
                model.GetAttach<Aux_ServerInfoSender>()?.SuddenMove(tp, ctx.target.orientation);
                input.control.GetParam().SetInt(AIMachineParameter.ASSIST_CEOFF, 0);
                return;
            }
            double now = input.now;
            int index;
            FollowDistance follow;
            get_setting(model, ctx, out index, out follow);
            // A new band restarts the wait, so a follower that keeps crossing a band boundary
            // keeps resetting the timer.
            if (index != ctx.nextCeoff)
            {
                ctx.timeToMovenext = now + follow.standTime;
                ctx.nextCeoff = index;
            }
            if (ctx.ceoff != ctx.nextCeoff)
            {// need to change
                // Band 0 skips the wait and applies at once. For example, a change from band 0 to
                // band 2 with standTime 1.5 at now 10 writes 2 once now reaches 11.5, provided the
                // band is still 2.
                if (now >= ctx.timeToMovenext || ctx.nextCeoff == 0)
                {//vaild now
                    input.control.GetParam().SetInt(AIMachineParameter.ASSIST_CEOFF, index);
                    ctx.ceoff = ctx.nextCeoff;
                }
            }
        }

        /// <summary>
        /// Picks the first band whose distance is at least the current distance to the target, or
        /// the last band when every band is shorter. With bands 2, 5 and 10, a distance of 4 gives
        /// index 1 and a distance of 12 gives index 2.
        /// </summary>
        private static void get_setting(IMovable self, Context ctx, out int index, out FollowDistance setting)
        {
            float dis = ctx.target.DistanceTo(self);
            index = 0;
            for (int i = 0; i < ctx.followDistance.Length; i++)
            {
                var f = ctx.followDistance[i];
                index = i;
                if (f.distance >= dis)
                {
                    setting = f;
                    return;
                }   
            }
            setting = ctx.followDistance[ctx.followDistance.Length - 1]; 
        }

        private class Context : RpxContext
        {
            public double timeToMovenext;
            public IModelEntity target;
            public int nextCeoff;
            public int ceoff;
            public float maxDistance;
            public FollowDistance[] followDistance { get; private set; }
            public AssistData assist { get; private set; }
            protected override void Clean()
            {
                this.target = null;
                this.nextCeoff = -1;
                this.ceoff = -1;
                this.timeToMovenext = 0;
                this.followDistance = null;
                this.assist = null;
            }
            /// <summary>
            /// Ignores null data and the AssistData already cached, so repeated calls with the same
            /// object keep the current bands and maxDistance.
            /// </summary>
            public void SetFollowDistance(AssistData a)
            {
                if (a == null || a.determindDistance == null || a == this.assist)
                {
                    return;
                }
                this.assist = a;
                this.followDistance = a.determindDistance;
                this.maxDistance = a.OutRange();
            }
        }
    }
}
