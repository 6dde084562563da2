using game.ai.scenetree;
using pure.behavior;
using pure.database.tree;
using pure.utils.tween.calc;
using UnityEngine;

namespace dorlabex.ai.scene {
    public sealed partial class SceneAct_FallDead {
        /// <summary>
        /// Moves the host along points (as pathType shapes them) over fallDuration seconds from the
        /// start time and succeeds on the last point. Fewer than two points, or no host, fails.
        /// </summary>
        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output) {
            var context = GetContext<Context>(input);
            var host    = input.host;
            if (host == null || points == null || points.Length < 2) {
                context.status = CompStatus.FAILURE;
                return BehaviorStatus.Failure;
            }

            var t = fallDuration > 0 ? (float)((input.now - context.start) / fallDuration) : 1f;
            t = Mathf.Clamp01(t);
            var path = new PathInterpolator { pathType = pathType };
            path.waypoints = points;
            host.MoveTo(t < 1f ? path.Interpolate(t) : path.destiny);
            if (t < 1f) {
                return BehaviorStatus.Running;
            }

            context.status = CompStatus.COMPLETE;
            return BehaviorStatus.Success;
        }
    }
}
