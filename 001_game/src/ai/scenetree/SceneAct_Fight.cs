/*
 * Scene-tree action that makes the host cast a skill again and again at random points around
 * itself. OnStart loads or creates the skill's attack data and waits `interval`. Each time the
 * wait runs out, play picks a random distance in the skill's range and a random angle, turns the
 * host, aims there and starts an AttackRunner that OnUpdate ticks until it is done. on_complete
 * then waits for the next loop or finishes. The class also reports the skill's effect assets to an
 * object collection, logging each missing link as an error.
 */
using game.ai.entity;
using game.ai.firefx;
using game.ai.machine.vo;
using game.lua;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils;
using pure.utils.debug;
using pure.utils.mathTools;
using UnityEngine;

namespace game.ai.scenetree
{
    [Tree ("scene:actFight")]
    public sealed class SceneAct_Fight : SceneActBase, IObjectCollection<GameObject>
    {
        class Context : BTContext
        {
            internal AttackRunner runner;
            internal int          currentLoop;
            internal float        orient;
            internal double       fireTime;
            internal AttackVO     vo;

            internal void Start (IModelEntity host)
            {
                // A new runner is built for each cast; Clear exits and drops it, and Clean also
                // resets the loop counter and timers.
                runner = new AttackRunner ();
                runner.SetEntity (host)
                    .SetVO (vo)
                    .Enter ();
                status = CompStatus.RUNING;
            }

            internal void Clear ()
            {
                if (runner != null)
                {
                    runner.Exit ();
                    runner = null;
                }
            }

            protected override void Clean ()
            {
                base.Clean ();
                Clear ();
                currentLoop = 0;
                orient = 0;
                fireTime = 0;
            }
        }

        /// <summary>
        /// 技能1
        /// </summary>
        public int    skillId;
        /// <summary>
        /// 每个技能间隔时间
        /// </summary>
        public float  interval;
        public Vector2 orientRange;
        public bool   isOrientOffset;
        /// <summary>
        /// 每把技能循环次数,-1表示无限次
        /// </summary>
        public int    loops;

        protected override void OnStart (SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context> (input);
            if (BridgeSkillUtils.GetOrCreateTempSkill (skillId, out ctx.vo))
            {
                ctx.currentLoop = 0;
                ctx.fireTime = input.now + interval;
                ctx.orient = input.host.orientation;
                // Attacks fire at an explicit position, which play fills in before each cast.
                ctx.vo.type = machine.vo.FireLocation.AssignPosition;
                // WAIT holds until fireTime, so even the first cast comes one interval after
                // start.
                ctx.status = CompStatus.WAIT;
            }
            else
            {
                GlobalLogger.Error (string.Format ("skillId= {0} is not a Skill ", skillId));
                ctx.status = CompStatus.COMPLETE;
            }
        }

        protected override BehaviorStatus OnUpdate (SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context> (input);

            if (ctx.status == CompStatus.WAIT && input.now > ctx.fireTime)
            {
                play (input, ctx);
            }

            if (ctx.status == CompStatus.RUNING)
            {
                ctx.runner.Tick (input.now);
                if (ctx.runner == null || ctx.runner.Done)
                {
                    on_complete (ctx, input.now);
                }
            }

            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
        }

        private void play (SceneInput input, Context ctx)
        {
            var host = input.host;
            var dis = Mathf.Lerp (ctx.vo.minRange, ctx.vo.maxRange, host.nextRandom);
            // With isOrientOffset the angle is relative to the host's orientation at start, not
            // its current one; e.g. range (-30,30) and a start orient of 90 gives 60 to 120.
            var angle = Mathf.Lerp (orientRange.x, orientRange.y, host.nextRandom);
            if (isOrientOffset)
            {
                angle += ctx.orient;
            }
            host.orientation = angle;
            // The aim point is forward rotated by the angle, scaled by dis and offset from the
            // host's current position.
            var v = ( VectorMath.Rotate (Vector3.forward, angle) * dis );
            v += input.host.position;
            ctx.vo.position = v;
            ctx.Start (host);
        }

        private void on_complete (Context ctx, double now)
        {
            ctx.Clear ();
            // Counts finished casts: loops 3 gives three casts, 0 or 1 give one, and -1 repeats
            // without end.
            if (++ctx.currentLoop < loops || loops == -1)
            {
                ctx.fireTime = now + interval;
                ctx.status = CompStatus.WAIT;
            }
            else
                ctx.status = CompStatus.COMPLETE;
        }

        /// <summary>
        /// Follows skill → fxSource → fx tree file through the database and passes the request to
        /// each item visited by the tree's Foreach that is itself an object collection; any missing
        /// link appends an error and stops.
        /// </summary>
        void IObjectCollection<GameObject>.Request (ObjectCollectionContext<GameObject> context)
        {
            var sk = pure.database.DataManager.SelectOne<int> ("Skill", skillId);
            if (sk == null)
            {
                context.AppendError (string.Format ("技能 {0} 丢失 ", skillId));
                return;
            }
            var skId = pure.database.DataManager.ReadTypeData<int, string> ("Skill", skillId, "id");
            var skName = pure.database.DataManager.ReadTypeData<int, string> ("Skill", skillId, "name");
            // Joins id and name as "id|name", used only in error messages.
            var skStr = skId + "|" + skName;
            var fx = pure.database.DataManager.ReadTypeData<int, int> ("Skill", skillId, "fxSourceId");
            var fsor = pure.database.DataManager.SelectOne<int> ("FxSource", fx);
            if (fsor == null)
            {
                context.AppendError (string.Format ("技能 {0} 的fxsource {1} 丢失 ", skStr, fx));
                return;
            }
            var fileName = pure.database.DataManager.ReadTypeData<int, string> ("FxSource", fx, "fx");
            FireFxRoot root;
            if (!string.IsNullOrEmpty (fileName) && TreeFileUtils.TryGet (fileName, out root))
            {
                root.Foreach ((item) =>
                {
                    var db = item as IObjectCollection<GameObject>;
                    if (db != null)
                    {
                        db.Request (context);
                    }
                }, true);
            }
            else
            {
                // An empty file name is reported as None so the error still names something.
                fileName = string.IsNullOrEmpty (fileName) ? "None" : fileName;
                context.AppendError (string.Format ("技能 {0} 的 fxsource {1}的文件 {2} 丢失 ", skStr, fx, fileName));
            }
        }
    }
}
