/*
 * A scene-tree action whose start puts its context into the running state and records the current
 * time. Its waypoint, points, path type and fall duration, which defaults to 5.0, configure the
 * fall.
 */
using game.ai.scenetree;
using pure.behavior;
using pure.database.tree;
using pure.utils.tween;
using UnityEngine;

namespace dorlabex.ai.scene {
    public sealed partial class SceneAct_FallDead : SceneActBase {
        private sealed class Context : BTContext {
            internal double start;
        }

        public int waypoint;
        public Vector3[] points;
        public EasePathType pathType;
        public float fallDuration = 5.0f;
        
        protected override void OnStart(SceneInput input, SceneOutput output) {
            var context = GetContext<Context>(input);
            
            context.status = CompStatus.RUNING;
            // The start time is kept in the per-run context, so each run measures from its own
            // start.
            context.start  = input.now;
        }
    }
}
