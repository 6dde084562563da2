/*
 * Behavior-tree fire action that sweeps a search sector around the host over time and hits
 * whatever falls inside as it turns. OnStart stores the start angle, speed, radius and clock in a
 * per-run Context. Each OnUpdate advances scaled time and rotates the angle. It then runs the
 * search, hit-proof, dodge, target and bullet steps at the new facing. It keeps returning Running
 * until the duration passes or, with stopAsHit, a target is found.
 */
using UnityEngine;
using pure.assetdb;
using game.ai.entity;
using game.mono.data;
using game.mono.range;
using pure.behavior;
using pure.database.tree;
using pure.utils.memory;
using pure.utils.timeScale;

namespace game.ai.firefx
{
    // 岚的狂参攻击
    [Tree("fx:screen_target_rotate", ScriptUsage.Fire)]
    public sealed class FireFxHit_ScreenTargetRotate : FirefxAction
    {
        public BuffPropertySource rangeSource;
        
        public SightData   sight;
        public Relation    mode;
        public bool        isExecute;
        public float       duration;
        public TimeScaleType timeScaleType;
        public float       start;
        public float       angle;

        public float radius;
        public bool  stopAsHit;

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var context = GetContext<Context>(input);
            // Clamping the config field keeps the speed division finite; for example, angle 360
            // over duration 0.5 gives 720 per unit of time.
            if (duration < 0.01f) duration = 0.01f;
            context.status = CompStatus.RUNING;
            context.angle = start;

            context.prevTime = input.now;
            context.totalPass = 0;
            
            var r = radius;
            // Only the Buff bit matters; it scales the radius by the controller's fire range
            // multiplier.
            if((rangeSource & BuffPropertySource.Buff) != 0)
                r *= input.ctrl.fireRangeMul;
            
            context.radius = r;
            
            context.speed = angle / duration;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            var context = GetContext<Context>(input);
            if (context.status == CompStatus.RUNING)
            {
                float delta;
                input.GetTimeScale().CalcTime(input.now, timeScaleType, ref context.prevTime, ref context.totalPass,
                    out delta);
                // The angle accumulates from start, so offset is the total turn so far, not the
                // step for this tick.
                var offset = context.angle += context.speed * delta;
                // A local copy, so the configured sight keeps its own radius.
                var sight = this.sight;
                sight.radius = context.radius;
                
                search_target(input, offset, in sight);
                // With stopAsHit set, any entry in newTargets ends the sweep.
                if (input.newTargets.Count > 0 && stopAsHit) context.status = CompStatus.FAILURE;
                if (context.totalPass > duration) context.status = CompStatus.FAILURE;
            }

            if (GetContext<Context>(input).status != CompStatus.FAILURE) return BehaviorStatus.Running;
            return BehaviorStatus.Success;
        }

        /// <summary>
        /// The search uses the host's agent turned by offset, and the hit-proof area uses the same
        /// turned orientation, so both describe one sector. Hit-proof runs before dodge, and only
        /// entities that pass both reach AddToTargets.
        /// </summary>
        private void search_target(FireFxInput input, float offset, in SightData sd)
        {
            using var _x = new RecycleListVO<IModelEntity>();
            var host = input.host;

            var con   = _x.list;
            var a     = SightAgent.Agent(host);
            
            a.orient += offset;
            input.SearchTarget(a, sd, mode, isExecute, con);
            var info = new HitSearchArea()
            {
                position = host.position,
                sight    = sd,
                orient   = host.orientation + offset
            };
            input.CheckHitProof(con, mode, info);   // 命中防御驱散
            input.CheckDodge(con, mode);            // 闪避
            input.AddToTargets(con);
            input.DestroyBullet(sd);
        }
        
        /// <summary>
        /// Per-run state: the clock values for CalcTime, the angular speed, the current angle and
        /// the resolved radius.
        /// </summary>
        class Context : BTContext
        {
            internal double prevTime;
            internal double totalPass;
            
            internal float speed;
            internal float angle;
            internal float radius;
        }
    }
}
