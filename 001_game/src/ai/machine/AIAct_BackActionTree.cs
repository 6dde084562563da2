/*
 * Behavior-tree action that walks the entity back to the position of the runner that
 * GetCachedRunner returns for the action named by `mode`. OnStart fails if that action has no
 * config or the config lacks BackMode.BackTree. It completes at once if there is no runner or the
 * entity is already close. Otherwise it stores a path-search coroutine in the context. Each
 * OnUpdate, move_next steps that coroutine until it ends, then ticks the path runner it built
 * until the runner is Done. Clean exits any runner still held.
 */
using System.Collections;
using game.ai.auxliliary;
using game.ai.entity;
using game.ai.runner;
using game.mono.data;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine.machine;
using pure.utils.animation;
using pure.utils.mathTools;

namespace game.ai.machine
{
    /// <summary>
    /// Return to target cache position
    /// </summary>
    [CpxAction("ai:backActionTree")]
    public sealed class AIAct_BackActionTree : CpxAction
    {
        /// <summary>
        /// Per-input state shared by OnStart, find_path and move_next; Clean exits the runner and
        /// drops a search still in progress.
        /// </summary>
        sealed class Context : RpxContext
        {
            public PathRunner_RVO runner;
            public SpeedData speedData;
            public System.Collections.IEnumerator finding;

            protected override void Clean()
            {
                if (runner != null)
                {
                    this.runner.Exit();
                    this.runner = null;
                }
                finding = null;
            }

            /// <summary>
            /// Speed source passed to the path runner; find_path fills its entity and origin speed
            /// just before the runner is created.
            /// </summary>
            internal readonly SpeedSource source = new SpeedSource();
        }

        /// <summary>
        /// Action whose Normal-phase config is looked up in OnStart; that config must carry
        /// BackMode.BackTree or the action fails.
        /// </summary>
        public ActionType mode;

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var model = input.GetEntity<IModelEntity>();
            var ctx = GetContext<Context>(input);
            // Called before any check, so it runs even when the action then fails or completes at
            // once.
            model.targets.Back();
            ActionCollection action = model.actionCollection;
            if (!action.TryGet(mode, ActionPhase.Normal, out var cfg) || (cfg.backMode & BackMode.BackTree) == 0)
            {
                ctx.status = CompStatus.FAILURE;
                return;
            }
            var runner = action.GetCachedRunner(cfg);
            // Squared distance after ToVec2, so 0.01 means a distance of 0.1; for example, 0.05
            // away gives 0.0025 and completes without moving.
            if (runner != null && (runner.position - model.position).ToVec2().sqrMagnitude >= 0.01f)
            {
                // The Back speed is read now so find_path can copy it into the speed source once
                // the search succeeds.
                model.physic.TryGetSpeed(ActionMode.Back, out ctx.speedData); //find path
                ctx.status = CompStatus.RUNING;
                // Only creates the coroutine; no search work happens until move_next first calls
                // MoveNext on a later update.
                ctx.finding = find_path(model, ctx, runner.position);
            }
            else
            {
                ctx.status = CompStatus.COMPLETE;
            }
        }

        /// <summary>
        /// On a failed search the error is logged, status is set to Failure and finding stays set,
        /// so the coroutine ends and move_next clears it.
        /// </summary>
        static System.Collections.IEnumerator find_path(IModelEntity model, Context ctx, UnityEngine.Vector3 to)
        {
            using var path = new AsyncPath();
            var hd = path.finder.Find(model, to);
            // Yields once per update until the asynchronous search reports done; the AsyncPath is
            // disposed when the coroutine runs to its end.
            while (!hd.isDone)
                yield return null;
            if (hd.error)
            {
                hd.Log();
                ctx.status = CompStatus.FAILURE;
            }
            else
            {
                ctx.source.entity = model;
                ctx.source.origin = ctx.speedData.speed;
                new AnimatorSetJob()
                    .SetBool(model, AnimatorType.IsRunning, true);
                new AnimatorSetJob()
                    .SetInt(model, AnimatorType.SpeedMode, ctx.speedData.speedMode);
                // The runner is built and entered only after a successful search. Clearing finding
                // lets move_next tick the runner in the same update in which the search finished.
                ctx.runner = PathRunner_RVO.Get();
                ctx.runner.Set(model, ctx.source, hd.path);
                ctx.runner.Enter();
                ctx.finding = null;
            }
        }

        /// <summary>
        /// When the coroutine ends after a failed search, no runner exists, so nothing is ticked
        /// and the FAILURE status set by find_path stands.
        /// </summary>
        static void move_next(Context ctx, double now)
        {
            if (ctx.finding != null)
            {
                if (!ctx.finding.MoveNext()) ctx.finding = null;
            }

            if (ctx.finding == null && ctx.runner != null)
            {
                ctx.runner.Tick(now);
                if (ctx.runner.Done)
                {
                    ctx.status = CompStatus.COMPLETE;
                }
            }
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            move_next(ctx, input.now);
            return ctx.status.Get();
        }
    }
}
