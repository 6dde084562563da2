/*
 * Drives a radial blur effect on the main camera, easing its lerpFactor from the component's
 * blurFactor toward the node's blur value over duration. A static prevTime on the blur class
 * throttles new runs. A run starts only when interval has passed since the last start, or when the
 * target blur is at most 0.01, so tiny or zero targets always get through. If the throttle rejects
 * the run or no camera is found, the node completes without touching any effect. A target of
 * exactly 0 disables the component once it is reached.
 */
using game.mono.screen;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.timeScale;
using UnityEngine;

namespace game.ai.firefx
{
    [Tree("fx:radial_blur", ScriptUsage.Client)]
    public sealed class FireFxAct_RadialBlur : FirefxAction
    {
        /// <summary>
        /// Per-input timer, the blur component found at start and the factor the ease starts from.
        /// </summary>
        class Context : BTContext
        {
            internal double prevtime;
            internal double pass;
            internal PostFx_RadiaBlur_Dll blur;
            internal float start;
            protected override void Clean()
            {
                base.Clean();
                prevtime = 0;
                pass = 0;
                blur = null;
            }
        }

        public float duration;
        public TimeScaleType timeScaleType;
        public float blur;
        public float interval;

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var context = GetContext<Context>(input);
            context.prevtime = input.now;
            context.pass = 0;
            // With interval 0.5, a last start at 10.0 and now at 10.3, a blur of 1 is rejected but
            // a blur of 0 goes through.
            if (input.now - PostFx_RadiaBlur_Dll.prevTime > interval || blur <= 0.01f)
            {
                PostFx_RadiaBlur_Dll.prevTime = input.now;
                // SceneCenter.mainCamera is preferred and Camera.main is the fallback; Unity's
                // bool test treats destroyed objects as missing.
                Camera UseMainCamera = game.manager.SceneCenter.mainCamera ? game.manager.SceneCenter.mainCamera : Camera.main;
                if (UseMainCamera)
                {
                    var rb = UseMainCamera.GetComponent<PostFx_RadiaBlur_Dll>();
                    // A camera with no blur gets a RuntimeRadiaBlur centered at (0.5, 0.5) with
                    // blurFactor 0.02, which then becomes the ease's start value.
                    if (!rb)
                    {
                        rb = UseMainCamera.gameObject.AddComponent<RuntimeRadiaBlur>();
                        rb.blurCenter = Vector2.one * 0.5f;
                        rb.blurFactor = 0.02f;
                    }
                    context.start = rb.blurFactor;
                    (context.blur = rb).enabled = true;
                    // A duration of 0 or less applies the target at once and completes; a target
                    // of exactly 0 also switches the effect off.
                    if (duration <= 0)
                    {
                        context.blur.lerpFactor = blur;
                        if (blur.Equals(0))
                        {
                            context.blur.enabled = false;
                        }
                        context.status = CompStatus.COMPLETE;
                    }
                    else
                        context.status = CompStatus.RUNING;
                    return;
                }
            }

            context.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            var context = GetContext<Context>(input);
            if (context.status == CompStatus.RUNING)
            {
                if (input.TimeUp(timeScaleType, duration, ref context.prevtime, ref context.pass))
                {
                    context.status = CompStatus.COMPLETE;
                    // The Unity bool test skips the reset if the component was destroyed while the
                    // blur ran.
                    if (context.blur && blur.Equals(0))
                    {
                        context.blur.enabled = false;
                        context.blur.lerpFactor = 0;
                    }
                }
                else if (context.blur)
                {
                    // With duration 2 and pass 0.5, lerp is 0.25, so the factor sits a quarter of
                    // the way from start to blur.
                    float lerp = (float)context.pass / duration;
                    float t = Mathf.Lerp(context.start, blur, lerp);
                    context.blur.lerpFactor = t;
                }
            }
            return context.status == CompStatus.RUNING ? BehaviorStatus.Running : BehaviorStatus.Success;
        }
    }
}
