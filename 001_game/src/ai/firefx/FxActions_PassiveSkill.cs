/*
 * Behavior-tree actions for fire effects that act on the host or its targets. They swap the prefab
 * on a bone container after an asynchronous load, play an animation or set animator parameters and
 * then wait a duration, compute an animation index for the skill, and run a randomised wait that
 * marks the controller breakable. Each action keeps its per-run state in a context fetched with
 * GetContext. OnStart sets up that state and a status, and OnUpdate advances timers or a coroutine
 * and maps the status to Success, Failure or Running. The Clean methods reset the context fields
 * so a context can be reused.
 */
using game.ai.entity;
using game.lua;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.scene.asset;
using pure.utils.animation;
using pure.utils.memory;
using pure.utils.task;
using pure.utils.timeScale;
using System.Collections;
using UnityEngine;

namespace game.ai.firefx {
    [TreeAttribute("fx:change_weapon", ScriptUsage.Game)]
    public sealed class FireFxAct_ChangeWeapon : FirefxAction {
        public string bone = string.Empty;
        public string prefab = string.Empty;
        public float time;
        public TimeScaleType timeScaleType;

        #region Protected

        protected override void OnStart(FireFxInput input, FireFxOutput output) {
            var ctx = GetContext<Context>(input);
            // Assigns the container inside the test; Unity's object check treats a null and a
            // destroyed bone alike, and either fails the action.
            if (string.IsNullOrEmpty(bone) || !(ctx.container = input.host.boneCollection.Select(bone))) {
                ctx.status = CompStatus.FAILURE;
                return;
            }
            // Checks that the asset exists before starting the load.
            if (string.IsNullOrEmpty(prefab) || !AssetUtils.Contains<GameObject>(prefab)) {
                ctx.status = CompStatus.FAILURE;
                return;
            }

            // Not run yet: OnUpdate steps this coroutine one yield at a time.
            ctx.itor = Pick(ctx);
            ctx.status = CompStatus.RUNING;
        }

        private IEnumerator Pick(Context ctx) {
            var loader = AssetUtils.Load<GameObject>(prefab, AssetLife.Application);
            while (!loader.isDone) {
                yield return null;
            }

            var go = loader.asset;
            if (!go) {
                ctx.status = CompStatus.FAILURE; yield break;
            }
            // Checks the container again after loading, since it may have been destroyed or
            // disabled while waiting.
            if ((!ctx.container) || (!ctx.container.isActiveAndEnabled)) {
                ctx.status = CompStatus.FAILURE; yield break;
            }

            ctx.container.prefab = go;
            ctx.status = CompStatus.COMPLETE;
        }


        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output) {
            var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.FAILURE) return BehaviorStatus.Failure;
            // Stays Running while the load coroutine yields; if the coroutine ends with FAILURE,
            // the check just after catches it.
            if (ctx.itor != null && ctx.itor.MoveNext()) {
                return BehaviorStatus.Running;
            }
            ctx.itor = null;
            if (ctx.status == CompStatus.FAILURE) return BehaviorStatus.Failure;
            ctx.status = CompStatus.COMPLETE;
            return BehaviorStatus.Success;
        }
        #endregion

        #region Inner

        private class Context : BTContext {
            internal FbxBone_Dll container;
            internal IEnumerator itor;

            protected override void Clean() {
                base.Clean();
                container = null;
                itor = null;
            }
        }
        #endregion
    }

    [TreeAttribute("fx:anim", ScriptUsage.DataTree)]
    public sealed class FireFxAct_Animation : FirefxAction {
        public float duration;
        public AnimatorActionType actionType;
        public int anim;
        public int paramName;
        public AnimatorControllerParameterType paramType;
        public float paramValue;
        public AnimatorTarget animTarget;
        public AnimatorPart animPart;
        public string bone;
        public TimeScaleType timeScaleType;

        protected override void OnStart(FireFxInput input, FireFxOutput output) {
            var ctx = GetContext<Context>(input);
            ctx.startTime = input.now;
            ctx.passTime = 0;

            // A target kind other than Self, Target or CurrentTarget gives null, and a null target ends
            // the action with Success and no animation.
            var target = animTarget==AnimatorTarget.Self?input.host: animTarget == AnimatorTarget.Target ? input.presetTarget : animTarget == AnimatorTarget.CurrentTarget? input.currentTarget:null;
            if (target == null) {
                ctx.status = CompStatus.COMPLETE; return;
            }

            // Body drives the whole animator; any other part addresses the animator under bone.
            if (animPart == AnimatorPart.Body) {
                if (actionType == AnimatorActionType.Play) {
                    new AnimatorPlayJob().Call(target, anim);
                } else {
                    new AnimatorSetJob().Call(target, paramName, paramType, paramValue);
                }
            } else {
                if (actionType == AnimatorActionType.Play) {
                    new AnimatorPartPlayJob().Call(target, bone, anim);
                } else {
                    new AnimatorPartSetJob().Call(target, bone, paramName, paramType, paramValue);
                }
            }

            // Stores the chosen time-scale type on the input and sets the animator speed to that
            // scale, at start only.
            input.timeScaleType = timeScaleType;
            var scale = input.GetTimeScale().GetScale(timeScaleType);
            new AnimatorSpeedJob().Call(target, scale);
            // A duration under 0.001 finishes at once; otherwise OnUpdate waits.
            ctx.status = duration < 0.001f ? CompStatus.COMPLETE : CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output) {
            var ctx = GetContext<Context>(input);
            // TimeUp advances startTime and passTime through the refs, so scaled time accumulates
            // across updates.
            if (ctx.status == CompStatus.RUNING && input.TimeUp(timeScaleType, duration, ref ctx.startTime, ref ctx.passTime)) {
                ctx.status = CompStatus.COMPLETE;
            }
            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
        }

        private class Context : BTContext {
            internal double startTime;
            internal double passTime;

            protected override void Clean() {
                base.Clean();
                startTime = 0;
                passTime = 0;
            }
        }
    }

    [TreeAttribute("fx:calc_anim_index", ScriptUsage.DataTree)]
    public sealed class FireFxAct_CalcAnimIndex : FirefxAction {
        public float interval;

        public int maxActions;

        protected override void OnStart(FireFxInput input, FireFxOutput output) {
            var ctx = GetContext<DefaultContext>(input);
            // A controller without a skill id fails.
            if (input.ctrl.skill == 0) {
                ctx.status = CompStatus.FAILURE;
                return;
            }

            // These clamps write into the fields, so the corrected values stay for later runs: at
            // least one action and an interval of at least 0.5.
            if (maxActions <= 0) maxActions = 1;
            if (interval < 0.5f) interval = 0.5f;
            output.actionIndex = BridgeSkillUtils.CalcAnimIndex(input.host.id, input.fxSource, interval, maxActions);
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output) {
            var ctx = GetContext<DefaultContext>(input);
            return ctx.status == CompStatus.FAILURE ? BehaviorStatus.Failure : BehaviorStatus.Success;
        }
    }


    [TreeAttribute("fx:break_time", ScriptUsage.Game)]
    public sealed class FireFxAct_BreakableWait : FirefxAction {
        public float duration;
        public Vector2 durationRange;
        public TimeScaleType durationScaleType;

        protected override void OnStart(FireFxInput input, FireFxOutput output) {
            var ctx = GetContext<Context>(input);
            // Quick mode skips the wait and does not mark the controller breakable.
            if (input.mode == ProcessMode.Quick) {
                ctx.status = CompStatus.COMPLETE;
                return;
            }
            input.ctrl.breakale = true;
            // Base duration plus a random part, e.g. duration 1, range (0.5, 1.5) and random 0.5
            // give 2.
            ctx.due = duration + Mathf.Lerp(durationRange.x, durationRange.y, input.host.nextRandom);
            // A total of zero finishes at once, though the controller stays marked breakable.
            if(ctx.due.Equals(0)) {
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            ctx.status = CompStatus.RUNING;
            ctx.startTime = input.now;
            ctx.passTime = 0;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output) {
            var ctx = GetContext<Context>(input);
            // CalcTime accumulates scaled time into passTime, and the wait ends once passTime
            // exceeds due.
            input.GetTimeScale().CalcTime(input.now, durationScaleType,ref ctx.startTime, ref ctx.passTime);
            if (ctx.passTime > ctx.due) ctx.status = CompStatus.COMPLETE;
            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
        }

        private class Context : BTContext {
            internal double startTime;
            internal double passTime;
            internal double due;

            protected override void Clean() {
                base.Clean();
                startTime = 0;
                passTime = 0;
                due = 0;
            }
        }
    }
}
