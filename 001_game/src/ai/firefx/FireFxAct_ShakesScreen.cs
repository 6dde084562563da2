/*
 * Shakes the camera for duration by adding a CameraShakeCeoff to the scene camera controller's
 * shaker and rewriting its offset and size on each update. Offsets come from Perlin noise sampled
 * along lerp × speed and scaled by a magnitude that falls linearly to zero. The size is the
 * controller's raw orthographic size plus (0.5 − nextRandom) × orthSizeOffset. The coefficient is
 * removed from the shaker when time runs out or the context is cleaned. Without a camera
 * controller the node completes at once.
 */
using game.cam;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.timeScale;
using UnityEngine;

namespace game.ai.firefx
{
    [Tree("fx:shake_screen", ScriptUsage.Client)]
    public sealed class FireFxAct_ShakesScreen : FirefxAction
    {
        class Context : BTContext
        {
            internal double prevtime;
            internal double pass;
            internal CameraShakeCeoff ceoff;
            internal ICameraControl ctrl;

            /// <summary>
            /// Removes the coefficient from the shaker it was added to, which is why the controller
            /// is kept in ctrl.
            /// </summary>
            internal void Clear()
            {
                if (ctrl != null)
                {
                    ctrl.shaker.Remove(ceoff);
                }
                ctrl = null;
                ceoff = null;
            }
            protected override void Clean()
            {
                base.Clean();
                Clear();
                prevtime = 0;
                pass = 0;
            }
        }

        public float duration;
        public TimeScaleType timeScaleType;
        public float speed;
        public float magnitude;
        public float orthSizeOffset;
        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var context = GetContext<Context>(input);
            var ctrl = game.manager.SceneCenter.camCtrl;
            if (ctrl == null)
            {
                context.status = CompStatus.COMPLETE;
                return;
            }
            context.status = CompStatus.RUNING;

            context.prevtime = input.now;
            context.pass = 0;
            var ceoff = context.ceoff = new CameraShakeCeoff();
            context.ctrl = ctrl;
            // The shaker now holds this coefficient until Clear removes it.
            ctrl.shaker.Add(ceoff);
        }
        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            var context = GetContext<Context>(input);
            if (context.status == CompStatus.RUNING)
            {
                if (input.TimeUp(timeScaleType, duration, ref context.prevtime, ref context.pass))
                {
                    context.Clear();
                    context.status = CompStatus.COMPLETE;
                }
                else if (input.host.isRendering)
                {
                    float lerp = (float)context.pass / duration;
                    // With magnitude 0.4 and lerp 0.25 the amplitude is 0.3, reaching 0 at the
                    // end.
                    float decrease = (1.0f - lerp) * magnitude;

                    // Unity's PerlinNoise gives roughly 0 to 1, which is mapped to −1 to 1; the
                    // different first coordinates make each axis follow its own noise row.
                    float x = Mathf.PerlinNoise(0.33f, lerp * speed) * 2 - 1.0f;
                    float y = Mathf.PerlinNoise(0.66f, lerp * speed) * 2 - 1.0f;
                    float z = Mathf.PerlinNoise(1, lerp * speed) * 2 - 1.0f;

                    context.ceoff.offset = new Vector3(x, y, z) * decrease;
                    context.ceoff.size = (0.5f-input.host.nextRandom) * orthSizeOffset + context.ctrl.rawOrthsize;
                }
            }
            return context.status == CompStatus.RUNING ? BehaviorStatus.Running : BehaviorStatus.Success;
        }
    }
}
