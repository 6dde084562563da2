/*
 * Scene-tree action that eases the camera target toward a point between two resolved positions.
 * OnStart resolves `from` and `to` on the host, picks the point at `percent`, makes sure the input
 * carries a CameraTarget, then either snaps there or starts the tween. OnUpdate feeds each tween
 * sample to the target until the tween stops. Quick mode and any failure along the way complete
 * the action without moving.
 */
using game.cam;
using game.manager;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.debug;
using pure.utils.tween;
using UnityEngine;

namespace game.ai.scenetree
{
    [Tree ("scene:actCameraTween", ScriptUsage.Scene)]
    public sealed class SceneAct_CamTween : SceneActBase
    {
        class Context : BTContext
        {
            internal CameraTarget camera;
            internal Vector3     dst;
            internal readonly TweenStruct<Vector3> tween = new TweenStruct<Vector3> ();

            internal void MoveTo (Vector3 v)
            {
                if (camera != null)
                    camera.MoveTo (v);
            }

            internal void Stop (Vector3 v)
            {
                MoveTo (v);
                // MoveTo must run before clear(), because clear nulls the camera and MoveTo then
                // does nothing.
                clear ();
                status = CompStatus.COMPLETE;
            }

            void clear ()
            {
                tween.Reset ();
                camera = null;
            }

            protected override void Clean ()
            {
                base.Clean ();
                clear ();
            }
        }

        public TargetObject from;
        public TargetObject to;
        public float        percent;
        public float        duration;
        public EaseType     ease;
        public bool         startFromCurrent;

        protected override void OnStart (SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context> (input);
            // Marked complete first so every early return below ends the action with success
            // rather than leaving it running.
            ctx.status = CompStatus.COMPLETE;
            if (input.mode == ProcessMode.Quick)
            {
                return;
            }
            var camCtrl = SceneCenter.camCtrl;
            if (camCtrl == null)
                return;
            Vector3 begin;
            if (!from.TryGetPosition (input.host, out begin))
            {
                GlobalLogger.Error ($"from {from} is not target");
                return;
            }
            Vector3 end;
            if (!to.TryGetPosition (input.host, out end))
            {
                GlobalLogger.Error ($"to {to} is not target");
                return;
            }
            // The destination is a point along from→to; e.g. percent 0.5 with begin (0,0,0) and
            // end (10,0,4) gives (5,0,2), and Vector3.Lerp clamps percent to 0..1.
            var dst = Vector3.Lerp (begin, end, percent);
            var camera = input.cameraTarget;
            if (camera == null)
                camera = input.cameraTarget = new CameraTarget ();
            // With startFromCurrent the tween starts from the controller's current focus;
            // otherwise the controller is first jumped to `begin`.
            if (startFromCurrent)
            {
                begin = camCtrl.focusPosition;
            }
            else
            {
                camCtrl.MoveTo (begin);
            }
            camera.MoveTo (begin);
            ctx.camera = camera;
            ctx.dst = dst;
            ctx.status = CompStatus.RUNING;
            // A duration at or below EPSILON skips the tween and snaps straight to the
            // destination, completing in OnStart.
            if (duration <= SceneInput.EPSILON || input.mode == ProcessMode.Quick)
            {
                ctx.Stop (dst);
                return;
            }
            ctx.tween
                .SetStartValue (begin)
                .SetEndValue (dst)
                .SetDuration (duration)
                .SetEaseType (ease)
                .Play (input.now);
        }

        protected override BehaviorStatus OnUpdate (SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context> (input);
            if (ctx.status == CompStatus.RUNING)
            {
                if (input.mode == ProcessMode.Quick)
                {
                    ctx.Stop (ctx.dst);
                }
                else
                {
                    ctx.MoveTo (ctx.tween.Update (input.now));
                    if (ctx.tween.state == TweenState.STOPPED)
                    {
                        ctx.Stop (ctx.dst);
                    }
                }
            }
            // Any status other than COMPLETE, including RUNING while the tween plays, reports
            // Running.
            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
        }
    }
}
