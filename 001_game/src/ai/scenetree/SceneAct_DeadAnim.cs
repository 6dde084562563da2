/*
 * Scene-tree action that kills the host by adding a dead, stunning hit to its hit collection in
 * OnStart, then waits `duration` seconds before it succeeds. Quick mode completes right away, both
 * at start and on any later update.
 */
using game.ai.entity;
using game.mono.data.npc;
using pure.behavior;
using pure.database.tree;

namespace game.ai.scenetree
{
    [Tree ("scene:actDeadAnim")]
    public sealed class SceneAct_DeadAnim : SceneActBase
    {
        /// <summary>
        /// 三格表示死亡需要的时间
        /// </summary>
        public float duration;

        /// <summary>
        /// 死亡方向(面向屏幕)受到攻击的方向的反方向区间
        /// </summary>
        public int maxAngle;

        class Context : BTContext
        {
            internal double duetime;
        }

        protected override void OnStart (SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context> (input);
            get_hit_vo (input.host);
            ctx.duetime = input.now + duration;
            ctx.status = input.mode == ProcessMode.Quick ? CompStatus.COMPLETE : CompStatus.RUNING;
        }

        /// <summary>
        /// The hit is flagged dead, stuns with values 2 and 2, and names the entity as its own
        /// self.
        /// </summary>
        private static void get_hit_vo (IModelEntity en)
        {
            var hit = new HitInfo ()
                .SetDead (true)
                .SetStun (2, 2)
                .SetSelf (en)
                .SetSource (HitSource.Hit);
            en.hitCollection.Add (hit, false);
        }

        protected override BehaviorStatus OnUpdate (SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context> (input);
            if (input.mode == ProcessMode.Quick)
            {
                ctx.status = CompStatus.COMPLETE;
            }
            if (ctx.status != CompStatus.RUNING)
                return BehaviorStatus.Success;
            // The wait is strictly past duetime; e.g. started at now 10 with duration 1.5, success
            // comes on the first update after 11.5.
            if (input.now > ctx.duetime)
            {
                ctx.status = CompStatus.COMPLETE;
            }
            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
        }
    }
}
