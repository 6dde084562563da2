/*
 * Scene-tree action that changes the main camera's orthographic size to size, either at once or as
 * a linear blend over duration seconds. The per-run context keeps the camera, its ICameraControl
 * component if any, and the start time and size; its write-only size property writes both the
 * camera and the controller's rawOrthsize, so the two stay equal.
 */
using game.cam;
using game.manager;
using pure.behavior;
using pure.database.tree;
using UnityEngine;

namespace game.ai.scenetree
{
  
        [Tree("scene:actCamOrthSize", pure.assetdb.ScriptUsage.Premise)]
        public sealed class SceneAct_CamOrthSize : SceneActBase
        {
            public float size;
            public float duration;
            private class Context : BTContext
            {
                internal Camera camera;
                internal ICameraControl ctrl;
                internal double startTime;
                internal float startSize;

                internal float size
                {
                    set
                    {
                        camera.orthographicSize = value;
                        if (ctrl != null)
                        {
                            ctrl.rawOrthsize = value;
                        }
                    }
                }

                protected override void Clean()
                {
                    base.Clean();
                    camera = null;
                }
            }

            protected override void OnStart(SceneInput input, SceneOutput output)
            {
                var ctx = GetContext<Context>(input);
                ctx.startTime = input.now;
                ctx.camera = SceneCenter.mainCamera;
                ctx.ctrl = ctx.camera.GetComponent<ICameraControl>();
                // A camera already within 0.0001 of the target size is left alone and the run
                // ends.
                if ( System.Math.Abs( ctx.camera.orthographicSize - size) < 0.0001f)
                {
                    ctx.status = CompStatus.FAILURE;
                }else if (System.Math.Abs(duration) < SceneInput.EPSILON)
                {
                    ctx.size = size;
                }
                else
                {
                    ctx.startSize = ctx.camera.orthographicSize;
                    ctx.status = CompStatus.RUNING;
                }
            }

            protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
            {
                var ctx = GetContext<Context>(input);
                if (ctx.status == CompStatus.RUNING)
                {
                    // Elapsed share of the duration: start 5, target 8, duration 2 and 0.5 s
                    // elapsed give 0.25 and a size of 5.75; at 1 or more the exact target is set
                    // and the run ends.
                    var escape = (input.now - ctx.startTime) / duration;
                    if (escape >= 1.0f)
                    {
                        ctx.size = size;
                        ctx.status = CompStatus.FAILURE;
                    }
                    else
                    {
                        ctx.size = Mathf.Lerp(ctx.startSize, size, (float) escape);
                    }
                }

                // Success only while the blend runs; every other status reports Failure.
                return ctx.status == CompStatus.RUNING ? BehaviorStatus.Success : BehaviorStatus.Failure;
            }
        }
}
