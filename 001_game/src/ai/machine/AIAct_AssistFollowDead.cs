/*
 * Keeps a follower's ASSIST_CEOFF band updated while its follow target is dead, and ends once the
 * target is alive again. Each update first runs check_dead and then, only if the action is still
 * running, the same band selection and stand delay as distance checking, except that band 1 is
 * never written. After the target revives, the action waits, teleports the follower if it is out
 * of range, and then fails.
 */
using UnityEngine;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.behavior;
using pure.database.tree;
using pure.utils.debug;
using game.ai.entity;
using game.mono.data;
using game.physic;
using game.ai.client;

namespace game.ai.machine
{

    [CpxAction("ai:assistFollowDead", pure.assetdb.ScriptUsage.AI)]
    public class AIAct_AssistFollowDead : CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            IModelEntity model = input.GetEntity<IModelEntity>();
            var t = model.targets.Get(TargetType.Follow);
            Context context = GetContext<Context>(input);
            context.followDistance = model.data.assist.determindDistance;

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
            var ctx = GetContext<Context>(input);
            check_dead(ctx, input);
            if (ctx.status == CompStatus.RUNING)
            {
                tick(ctx, input);
            }
            return ctx.status.Get();
        }

        private static void check_dead(Context ctx, CpxInput input)
        {
            IModelEntity model = input.GetEntity<IModelEntity>();
            // A missing or still-dead target leaves the action running. backAlive is not reset
            // here, so a target that dies and revives again keeps its first backTime.
            if (ctx.target == null || ctx.target.mode == ActionMode.Dead)
            {
                return;
            }
            if (!ctx.backAlive)
            {
                ctx.backAlive = true;
                // The first update that sees the target alive schedules the end for input.now plus
                // 1, and the follower keeps ticking bands until then.
                ctx.backTime = input.now + 1;
            }
            if (input.now >= ctx.backTime)
            {
                var tp = model.data.assist.CalcPosition(model, ctx.target);
                float maxDistance = ctx.followDistance[ctx.followDistance.Length - 1].distance;
                // The threshold is the last band's distance, measured between the follower and its
                // computed place beside the target.
                if ((tp - model.position).magnitude >= maxDistance)
                {
                    model.GetAttach<Aux_ServerInfoSender>()?.SuddenMove(tp, ctx.target.orientation);
                    input.control.GetParam().SetInt(AIMachineParameter.ASSIST_CEOFF, 0);    
                }
                // Failure is set whether or not a teleport happened, so every revival ends this
                // action.
                ctx.status = CompStatus.FAILURE;
            }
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
            double now = input.now;
            int index;
            FollowDistance follow;
            get_setting(model, ctx, out index, out follow);
            // Band 1 is folded into band 2, together with band 2's stand time, so this action
            // writes only 0, 2 or higher. For example, a distance of 4 with bands 2, 5 and 10
            // writes 2, not 1.
            if (index == 1)
            {
                index = 2;
                follow = ctx.followDistance[index];

            }
            if (index != ctx.nextCeoff)
            {
                ctx.timeToMovenext = now + follow.standTime;
                ctx.nextCeoff = index;
            }
            if (ctx.ceoff != ctx.nextCeoff)
            {// need to change
                // As in the distance action, band 0 applies at once and every other band waits
                // until timeToMovenext.
                if (now >= ctx.timeToMovenext || ctx.nextCeoff == 0)
                {//vaild now
                    input.control.GetParam().SetInt(AIMachineParameter.ASSIST_CEOFF, index);
                    ctx.ceoff = ctx.nextCeoff;
                }
            }
        }

        /// <summary>
        /// Uses the same band lookup as the distance action: the first band whose distance covers
        /// the current distance, or else the last band.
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
            public FollowDistance[] followDistance;

            public double backTime;
            public bool backAlive;
            protected override void Clean()
            {
                this.target = null;
                this.nextCeoff = -1;
                this.ceoff = -1;
                this.timeToMovenext = 0;
                followDistance = null;
                backAlive = false;
                backTime = 0;
            }
        }

    }

}
