/*
 * Defines behavior-tree nodes for scene scripts, each registered under a "scene:" key by its Tree
 * attribute: conditions, decorators, post-effect tweens and NPC actions. Most nodes do their work
 * in OnStart and keep the outcome as a CompStatus in a per-run context fetched with
 * GetContext(input). OnUpdate then turns that stored status into a BehaviorStatus, advancing the
 * work only while the status is RUNING. SceneInput carries what every node reads: the host entity,
 * the current time, the pooled work data and the processing mode. In ProcessMode.Quick, time-based
 * nodes jump straight to their end state instead of animating or walking.
 */
using System;
using pure.behavior;
using pure.utils.debug;
using pure.database;
using pure.database.tree;
using game.ai.entity;
using game.manager;
using game.physic;
using pure.assetdb;
using pure.utils.animation;
using pure.utils.color;
using pure.utils.enumeration;
using pure.utils.mathTools;
using pure.utils.memory;
using pure.utils.timeScale;
using pure.utils.tween;
using pure.physic;
using pure.scene.asset;
using game.ai.auxliliary;
using game.ai.personality;
using game.ai.runner;
using game.lua;
using game.mono.data;
using game.mono.data.npc;
using game.mono.isometric;
using game.mono.mono;
using game.mono.screen;
using UnityEngine;

namespace game.ai.scenetree
{
    /// <summary>
    /// Succeeds only when the hero id exposed by the Lua bridge equals heroId. The check runs once
    /// in OnStart, so a later change of hero does not change the result while the node is running.
    /// </summary>
    [Tree("scene:con_hero")]
    public sealed class SceneCon_Hero : SceneActBase
    {
        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            ctx.status = lua.BridgeCallEntity.heroId == heroId ? CompStatus.COMPLETE : CompStatus.FAILURE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Failure;
        }

        public int heroId;
    }

    /// <summary>
    /// Checks whether an entity is on a navigation layer, with value choosing whether being on it
    /// or off it counts as success. With untilSuccess set, a failed first check becomes RUNING and
    /// is retried every update until it passes.
    /// </summary>
    [Tree("scene:con_navlayerCheck")]
    public sealed class SceneCon_NavLayerCheck : SceneActBase
    {
        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            if (is_yes(input))
            {
                ctx.status = CompStatus.COMPLETE;
            }
            else
            {
                ctx.status = untilSuccess ? CompStatus.RUNING : CompStatus.FAILURE;
            }
        }

        /// <summary>
        /// Parsed as (navLayer == layer) == value. For example, navLayer 3, layer 3 and value false
        /// gives true == false, which is false, so the node waits or fails. The cast makes both
        /// branches of the conditional the same IModelEntity type.
        /// </summary>
        private bool is_yes(SceneInput input)
        {
            return (forHost ? (IModelEntity) SceneCenter.followTarget : input.host).navLayer == layer == value;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            if (ctx.status == CompStatus.RUNING && is_yes(input))
            {
                ctx.status = CompStatus.COMPLETE;
            }
            // A FAILURE or COMPLETE status set in OnStart is returned unchanged here, because only
            // RUNING is re-evaluated.
            return ctx.status.Get();
        }

        public bool forHost; // true :SceneCenter.FollowTarget
        public int layer;
        public bool value;
        public bool untilSuccess;
    }

    /// <summary>
    /// Succeeds when the object at position index in list is the one closest to the chosen entity,
    /// comparing squared distances. Entries in list are instance ids that are resolved to
    /// GameObjects on every check.
    /// </summary>
    [Tree("scene:con_nearestObj")]
    public sealed class SceneCon_NeareatObj : SceneActBase
    {
        public bool forHost;
        public int[] list;
        public int index;

        private IModelEntity get_entity(SceneInput input)
        {
            return forHost ? SceneCenter.followTarget as IModelEntity : input.host;
        }

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            do_check(input, ctx);
        }

        private void do_check(SceneInput input, IBTContext ctx)
        {
            // With no entity yet, for example when the follow target is unset, the node stays
            // RUNING and OnUpdate repeats the check until an entity appears.
            var entity = get_entity(input);
            if (entity == null)
            {
                ctx.status = CompStatus.RUNING;
                return;
            }

            // i starts at 0. If no entry resolves to a GameObject, i is never replaced and the
            // result is true only when index is 0.
            int i = 0;
            float dis = float.MaxValue;
            var center = entity.position;
            for (int j = 0; j < list.Length; j++)
            {
                var obj = GameObjectUtils.InstanceIdToObject<GameObject>(list[j]);
                if (!obj)
                {
                    GlobalLogger.Error($"{j} id={list[j]}is not gameobject");
                    continue;
                }

                var v = obj.transform.position - center;
                // Strict less-than keeps the earliest entry on ties. For example, two objects both
                // at squared distance 4 leave i on the first one.
                if (v.sqrMagnitude < dis)
                {
                    i = j;
                    dis = v.sqrMagnitude;
                }
            }

            ctx.status = i == index ? CompStatus.COMPLETE : CompStatus.FAILURE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            if (ctx.status == CompStatus.RUNING)
            {
                do_check(input, ctx);
            }

            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success :
                ctx.status == CompStatus.RUNING ? BehaviorStatus.Running : BehaviorStatus.Failure;
        }
    }

    /// <summary>
    /// Compares the host NPC's enterIdleCount against count using the chosen comparison. The
    /// comparison runs once at start, and a host whose data is not Aux_Npc always fails.
    /// </summary>
    [Tree("scene:con_enter_idle_count")]
    public sealed class SceneCon_NpcEnterIdleCount : SceneActBase
    {
        public ValueCompareType compare;
        public int count;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            if (input.host.data is Aux_Npc np)
            {
                ctx.status = (np.enterIdleCount).Compare(count, compare) ? CompStatus.COMPLETE : CompStatus.FAILURE;
            }
            else
            {
                ctx.status = CompStatus.FAILURE;
            }
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            return ctx.status.Get();
        }
    }

    /// <summary>
    /// Compares a property of a chosen entity with value, either as a raw number or as a fraction
    /// of the matching max property. The entity is picked once in OnStart, and the comparison runs
    /// on the first update.
    /// </summary>
    [Tree("scene:con_property")]
    public sealed class SceneCon_Property : SceneActBase
    {
        public PropertySource sourceType;
        public TargetType target;
        public int property;
        public ValueCompareType compare;
        public float value;
        public bool isPercent;
        public bool debug;
        public bool useDebug;

        /// <summary>
        /// Keeps the entity selected in OnStart so that check reads the same entity even if the
        /// source would resolve differently later.
        /// </summary>
        private class Context : BTContext
        {
            internal IModelEntity target;
        }

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            switch (sourceType)
            {
                case PropertySource.Self:
                    ctx.target = input.host;
                    break;
                case PropertySource.Host:
                    ctx.target = SceneCenter.followTarget as IModelEntity;
                    break;
                case PropertySource.Target:
                    ctx.target = input.host.targets.Get(target);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // RUNING here only means a target was found; the comparison itself happens in
            // OnUpdate.
            ctx.status = ctx.target != null ? CompStatus.RUNING : CompStatus.FAILURE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.RUNING)
            {
                // The result is returned directly and ctx.status stays RUNING, so each later
                // update re-runs check against current property values.
                return check(ctx) ? BehaviorStatus.Success : BehaviorStatus.Failure;
            }

            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Failure;
        }

        private bool check(Context ctx)
        {
            // Outside game mode, useDebug lets the editor force the result to the debug flag
            // without reading any property.
            if (!AssetUtils.isGameMode && useDebug)
            {
                return debug;
            }

            var v = ctx.target.propertyCollection.Get(property);
            if (isPercent)
            {
                int maxId = PropertyData.GetMaxProperty(property);
                float max = ctx.target.propertyCollection.Get(maxId);
                // A NaN or near-zero max falls back to 1, so the raw value is compared and no
                // division by zero occurs. For example, hp 50 with max 200 gives 0.25, while hp 50
                // with max 0 compares 50.
                if (float.IsNaN(max) || max < 0.01f)
                {
                    max = 1;
                }

                v /= max;
            }

            return v.Compare(value, compare);
        }
    }

    [Tree("scene:deco_never_stop")]
    public sealed class SceneDeco_NeverStop : BehaviorDeco_NeverStop<SceneInput, SceneOutput>
    {
    }

    /// <summary>
    /// Random decorator whose roll comes from the host's own random sequence.
    /// </summary>
    [Tree("scene:deco_random")]
    public sealed class SceneDeco_Random : BehaviorDeco_Random<SceneInput, SceneOutput>
    {
        protected override float GetRandom(SceneInput input)
        {
            return input.host.nextRandom;
        }
    }

    /// <summary>
    /// Repeat decorator that draws from the host's System.Random instance.
    /// </summary>
    [Tree("scene:deco_repeater")]
    public sealed class SceneDeco_Repeat : BehaviorDeco_Repeat<SceneInput, SceneOutput>
    {
        protected override System.Random GetRandom(SceneInput input)
        {
            return input.host.randomSeed;
        }
    }

    [Tree("scene:deco_untilFailure")]
    public sealed class SceneDeco_UntilFailure : BehaviorDeco_UntilFailure<SceneInput, SceneOutput>
    {
    }

    [Tree("scene:deco_untilSucess")]
    public sealed class SceneDeco_UntilSuccess : BehaviorDeco_UntilSucess<SceneInput, SceneOutput>
    {
    }

    /// <summary>
    /// Wait decorator that takes random values from the host and skips the wait entirely in Quick
    /// mode.
    /// </summary>
    [Tree("scene:deco_wait")]
    public sealed class SceneDeco_Wait : BehaviorDeco_Wait<SceneInput, SceneOutput>
    {
        protected override float GetRandom(SceneInput input)
        {
            return input.host.nextRandom;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            if (input.mode == ProcessMode.Quick)
            {
                // The status is marked COMPLETE as well as returning Success, so the base wait
                // never starts timing in Quick mode.
                SetStatus(input, CompStatus.COMPLETE);
                return BehaviorStatus.Success;
            }

            return base.OnUpdate(input, output);
        }
    }

    /// <summary>
    /// Tweens the color matrix of a post-effect component, found by instance id in camera, from its
    /// current color to color over duration seconds. The component stays enabled at the end only if
    /// the target color is not all zero.
    /// </summary>
    [Tree("scene:fxColor")]
    public class SceneFx_ColorMatrix : SceneActBase
    {
        public int camera;
        public float duration;
        public TweenWrapMode wrapMode;
        public EaseType easeType;
        public int loops;
        public ColorMatrix color;

        /// <summary>
        /// Run state for one execution: the Vector4 tween, the resolved effect and whether the
        /// effect stays enabled after finishing.
        /// </summary>
        private class Contex : BTContext
        {
            internal TweenStruct<Vector4> tween = new TweenStruct<Vector4>();
            internal PostFx_Color_Dll fx;
            internal bool endActive;

            internal void SetColor(Vector4 v)
            {
                if (fx)
                {
                    fx.color = (ColorMatrix) v;
                }
            }

            /// <summary>
            /// Applies the final color, releases the effect and marks the node COMPLETE. It is used
            /// both for an instant finish and at the natural end of the tween.
            /// </summary>
            internal void Stop(Vector4 matrix)
            {
                SetColor(matrix);
                clear();
                status = CompStatus.COMPLETE;
            }

            private void clear()
            {
                if (fx)
                {
                    fx.enabled = endActive;
                    fx = null;
                }

                tween.Reset();
            }

            /// <summary>
            /// Also runs clear when the context is cleaned, so an interrupted run still leaves the
            /// effect enabled or disabled according to endActive and resets the tween.
            /// </summary>
            protected override void Clean()
            {
                base.Clean();
                clear();
            }
        }

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Contex>(input);
            ctx.fx = GameObjectUtils.InstanceIdToObject<PostFx_Color_Dll>(camera);
            if (!ctx.fx)
            {
                // The status is FAILURE, but OnUpdate reports Success for any status other than
                // RUNING, so a missing effect does not fail the tree.
                GlobalLogger.Error($"{camera} is not a PostFx_Color");
                ctx.status = CompStatus.FAILURE;
                return;
            }

            ctx.fx.enabled = true;
            // The tween starts from the effect's current color so that a new run continues
            // smoothly from wherever a previous one stopped.
            var v = (Vector4) ctx.fx.color;
            ctx.endActive = (Vector4) color != Vector4.zero;
            ctx.status = CompStatus.RUNING;

            // A duration at or below EPSILON, or Quick mode, snaps straight to the end color
            // without tweening.
            if (duration <= SceneInput.EPSILON || input.mode == ProcessMode.Quick)
            {
                ctx.Stop((Vector4) color);
                return;
            }

            // A loop count of -1 is mapped to int.MaxValue, so the tween repeats for as long as
            // the node runs.
            ctx.tween.SetStartValue(v)
                .SetEndValue((Vector4) color)
                .SetDuration(duration)
                .SetEaseType(easeType)
                .SetLoopCount(loops == -1 ? int.MaxValue : loops)
                .SetLoopType(wrapMode).Play(input.now);
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Contex>(input);
            if (ctx.status == CompStatus.RUNING)
            {
                if (input.mode == ProcessMode.Quick)
                {
                    ctx.Stop((Vector4) color);
                }
                else
                {
                    // The color is applied before the state check, so the last tweened value is
                    // set before Stop writes the exact end color.
                    ctx.SetColor(ctx.tween.Update(input.now));
                    if (ctx.tween.state == TweenState.STOPPED)
                    {
                        ctx.Stop((Vector4) color);
                    }
                }
            }

            return ctx.status != CompStatus.RUNING ? BehaviorStatus.Success : BehaviorStatus.Running;
        }
    }

    /// <summary>
    /// Tweens a dispersion ratio on a tile effect found by instance id in layer, from value.x to
    /// value.y. At the end the effect's GameObject is left active or inactive according to
    /// activeAtEnd.
    /// </summary>
    [Tree("scene:disperTile")]
    public class SceneFx_DisperTile : SceneActBase
    {
        public int layer;
        public float duration;
        public EaseType easeType;
        public bool activeAtEnd;
        public Vector2 value;

        private class Contex : BTContext
        {
            internal readonly TweenStruct<float> tween = new TweenStruct<float>();
            internal IsoDisper_Dll fx;
            internal bool endActive;

            internal void SetRatio(float val)
            {
                if (fx)
                {
                    fx.SetRatio(val);
                }
            }

            /// <summary>
            /// Sets the ratio to end, deactivates or keeps the object according to endActive,
            /// resets the tween and marks the node COMPLETE.
            /// </summary>
            internal void Stop(float end)
            {
                SetRatio(end);
                clear();
                status = CompStatus.COMPLETE;
            }

            private void clear()
            {
                if (fx)
                {
                    GameObjectUtils.SetActive(fx.gameObject, endActive);
                    fx = null;
                }

                tween.Reset();
            }

            protected override void Clean()
            {
                base.Clean();
                clear();
            }
        }

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Contex>(input);
            ctx.fx = GameObjectUtils.InstanceIdToObject<IsoDisper_Dll>(layer);
            if (!ctx.fx)
            {
                GlobalLogger.Error($"{layer} is not a IsoDisper");
                // A missing effect is logged and the node completes, so the tree carries on as if
                // the effect had finished.
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            // The object is activated before any ratio is set, so the effect is visible during the
            // tween even if activeAtEnd is false.
            GameObjectUtils.SetActive(ctx.fx.gameObject, true);
            ctx.endActive = activeAtEnd;
            ctx.status = CompStatus.RUNING;

            // As in the color tween, a zero duration or Quick mode jumps directly to value.y.
            if (duration <= SceneInput.EPSILON || input.mode == ProcessMode.Quick)
            {
                ctx.Stop(value.y);
                return;
            }

            ctx.tween.SetStartValue(value.x)
                .SetEndValue(value.y)
                .SetDuration(duration)
                .SetEaseType(easeType)
                .Play(input.now);
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Contex>(input);
            if (ctx.status == CompStatus.RUNING)
            {
                if (input.mode == ProcessMode.Quick)
                {
                    ctx.Stop(value.y);
                }
                else
                {
                    ctx.SetRatio(ctx.tween.Update(input.now));
                    if (ctx.tween.state == TweenState.STOPPED)
                    {
                        ctx.Stop(value.y);
                    }
                }
            }

            return ctx.status != CompStatus.RUNING ? BehaviorStatus.Success : BehaviorStatus.Running;
        }
    }

    /// <summary>
    /// Per-run input shared by every scene node. It carries the tree root and runner, the host
    /// entity, plot and camera data, the current time, the pooled work data and the processing
    /// mode.
    /// </summary>
    public class SceneInput : IBehaviorInput
    {
        public const float EPSILON = 0.0001f;
        public SceneActRoot root;
        public SceneActRunnerBase runner;
        public IModelEntity host;
        public Plot_Dll plot;
        public CameraTarget cameraTarget;
        public double now { get; set; }
        public BtWorkData workData { get; set; }
        public ProcessMode mode { get; set; }

        /// <summary>
        /// Always reports a scale of (1, 1), so scene trees read time unscaled.
        /// </summary>
        public TimeScale GetTimeScale()
        {
            return new TimeScale(1, 1);
        }

        /// <summary>
        /// Releases everything the input holds so it can be reused. It disposes the camera target,
        /// returns the work data to the root's pool and clears every other reference.
        /// </summary>
        public void Dispose()
        {
            if (cameraTarget != null)
            {
                cameraTarget.Dispose();
                cameraTarget = null;
            }

            // The work data can only be returned while both the root and the work data are
            // present, which is why this runs before they are nulled below.
            if (root != null && workData != null)
            {
                root.BackWorkData(workData);
            }

            root = null;
            workData = null;
            host = null;
            plot = null;
        }
    }

    /// <summary>
    /// Pins the host to a bone or object of a target when isOn is set, and removes any existing pin
    /// otherwise. It acts once in OnStart and then reports Success.
    /// </summary>
    [Tree("scene:adhere")]
    public sealed class SceneNpc_Adhere : SceneActBase
    {
        public bool isOn;
        public TargetObject targetObj;
        public string bone;
        public TransformAdhesion attachMode;

        /// <summary>
        /// Returns the transform to pin to. A GameObject target uses its own transform, and an
        /// entity target looks up the named bone. When the entity has no such bone, a cart
        /// attachment is searched for a bone component whose name equals bone. It returns null,
        /// with an error logged, when nothing is found.
        /// </summary>
        private Transform get_transform(IModelEntity host)
        {
            object target;
            if (!targetObj.TryGet(host, out target))
            {
                GlobalLogger.Error($"No target found at {targetObj} :{host.name}");
                return null;
            }

            if (target is GameObject go)
            {
                return go.transform;
            }

            IModelEntity entity = target as IModelEntity;
            Transform obj = null;
            if (entity != null)
            {
                var tr = entity.boneCollection.Select(bone);
                // 工作车特殊判断 因为Cart 用的方式与视口不一致
                if (!tr)
                {
                    var cart = entity.GetAttach<NpcCart_Dll>();
                    if (cart)
                    {
                        tr = cart.GetComponentInChildren<FbxBone_Dll>();
                        if (tr && tr.name != bone) tr = null;
                    }
                }
                obj = tr && tr != null ? tr.transform : null;
            }

            if (!obj)
            {
                GlobalLogger.Error($"no bone found at[{targetObj} {bone} ]");
            }

            return obj;
        }

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var host = input.host;
            if (isOn)
            {
                var tr = get_transform(host);
                // No pin is attached when get_transform returns null, yet the node still completes
                // below.
                if (tr) host.Attach<Aux_PinBone>(new Aux_PinBone(tr, attachMode));
            }
            else
            {
                var pin = host.GetAttach<Aux_PinBone>();
                if (pin != null)
                {
                    host.Detach(pin);
                }
            }

            var ctx = GetContext<DefaultContext>(input);
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            return BehaviorStatus.Success;
        }
    }

    /// <summary>
    /// Asks the Lua side to make an interactive drop for the host from lootId and completes at
    /// once, without waiting for any result.
    /// </summary>
    [Tree("scene:callMakeInteractiveDrop")]
    public class SceneNpc_CallMakeInteractiveDrop : SceneActBase
    {
        public int lootId;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            ctx.status = CompStatus.COMPLETE;
            BridgeCallLua.MakeInteractiveDrop(input.host, lootId);
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            return BehaviorStatus.Success;
        }
    }

    /// <summary>
    /// Calls the host's NPC function on the Lua side and waits for its callback. A true callback
    /// means success and false means failure.
    /// </summary>
    [Tree("scene:callNpcFunc")]
    public sealed class SceneNpc_CallNpcFunc : SceneActBase
    {
        private class Context : BTContext
        {
            internal void callback(bool suc)
            {
                // The callback writes straight into this run's context, so OnUpdate sees the
                // result on its next tick.
                status = suc ? CompStatus.COMPLETE : CompStatus.FAILURE;
            }
        }

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            // RUNING is set before the call, so a callback that fires during CallNpcFunc is not
            // overwritten afterwards.
            ctx.status = CompStatus.RUNING;
            BridgeCallLua.CallNpcFunc(input.host, ctx.callback);
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            return ctx.status == CompStatus.RUNING ? BehaviorStatus.Running :
                ctx.status != CompStatus.COMPLETE ? BehaviorStatus.Failure : BehaviorStatus.Success;
        }
    }

    /// <summary>
    /// Walks the host to a random point near a target, within radius on each horizontal axis, using
    /// a path runner. It completes on arrival, when the runner finishes or when no path is found.
    /// </summary>
    [Tree("scene:centerWander")]
    public sealed class SceneNpc_CenterWander : SceneActBase
    {
        public TargetObject target;
        public float radius;
        public float speed;
        public bool useModelSpeed;

        private class Context : BTContext
        {
            /// <summary>
            /// The speed source handed to the path runner. Its origin is filled from the model,
            /// from the host or from the node's speed field.
            /// </summary>
            internal readonly SpeedSource speed = new SpeedSource();
            internal Vector3 destiny;
            internal PathRunner_RVO runner;

            internal void Clear()
            {
                if (runner != null)
                {
                    // Exiting the runner before dropping it leaves the path runner with no active
                    // run when the node finishes or is cleaned.
                    runner.Exit();
                    runner = null;
                }
            }

            protected override void Clean()
            {
                base.Clean();
                Clear();
            }
        }

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var host = input.host;
            var ctx = GetContext<Context>(input);
            object val;
            if (!target.TryGet(host, out val))
            {
                GlobalLogger.Error($"No target found at {target.mode} {target.id}");
                // A missing target completes the node, which counts as success, after logging the
                // error.
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            // Any value that is not a GameObject is treated as an IModelEntity.
            var destiny = val is GameObject ? ((GameObject) val).transform.position : ((IModelEntity) val).position;
            // Each axis is an independent Lerp. For example, radius 2 and a nextRandom of 0.25
            // give Lerp(-2, 2, 0.25) = -1, so the point lies in a square of side 2 * radius around
            // the target.
            var v = new Vector3(Mathf.Lerp(-radius, radius, host.nextRandom), 0, Mathf.Lerp(-radius, radius, host.nextRandom));
            destiny += v;

            // Quick mode teleports the host to the chosen point without pathfinding.
            if (input.mode == ProcessMode.Quick)
            {
                input.host.MoveTo(destiny);
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            ctx.destiny = destiny;
            var refresh = new PathFindContext()
            {
                source = host.position,
                destiny = destiny,
                radius = host.radius,
                loopAdd = host.data.pathFindLoopAdd,
            };
            NavCppPath[] paths;
            var suc = host.navScene.FindPath(refresh, out paths);
            // FindPath returns flags, so any result that includes the Success bit starts the walk.
            if ((suc & PathFoundResult.Success) != 0)
            {
                ctx.runner = PathRunner_RVO.Get();
                ctx.speed.entity = host;
                if (useModelSpeed)
                {
                    SpeedData sp;
                    if (host.physic.TryGetSpeed(out sp))
                    {
                        ctx.speed.origin = sp.speed;
                        // When the physics data has a speed, its speed mode is also sent to the
                        // animator so the movement animation matches that speed.
                        new AnimatorSetJob().SetInt(host, AnimatorType.SpeedMode, sp.speedMode);
                    }
                    else
                    {
                        ctx.speed.origin = host.speed;
                    }
                }
                else
                {
                    ctx.speed.origin = speed;
                }

                ctx.runner.Set(input.host, ctx.speed, paths);
                ctx.runner.Enter();
                ctx.status = CompStatus.RUNING;
            }
            else
            {
                // An unreachable point ends the node as complete rather than failed.
                ctx.status = CompStatus.COMPLETE;
            }
        }

        private static bool arrive_destiny(IMovable host, Vector3 dst)
        {
            // Compares the squared distance of the ToVec2 projection with 0.3, so arrival means
            // being within about 0.55 units.
            return (host.position - dst).ToVec2().sqrMagnitude < 0.3;
        }

        private static void update_runner(IMovable host, Context ctx, double now)
        {
            var runner = ctx.runner;
            if (runner != null)
            {
                // The runner is ticked before the checks, so reaching the point on this tick ends
                // the node on the same update.
                runner.Tick(now);
                bool ok = false;
                if (runner.Done)
                {
                    ok = true;
                }
                else if (arrive_destiny(host, ctx.destiny))
                {
                    ok = true;
                }

                if (ok)
                {
                    on_complete(ctx);
                }
            }
        }

        private static void on_complete(Context ctx)
        {
            ctx.status = CompStatus.COMPLETE;
            ctx.Clear();
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.RUNING)
            {
                if (input.mode == ProcessMode.Quick)
                {
                    // Switching to Quick mode while walking snaps the host to the stored
                    // destination.
                    input.host.MoveTo(ctx.destiny);
                    ctx.status = CompStatus.COMPLETE;
                }
                else
                {
                    update_runner(input.host, ctx, input.now);
                }
            }

            // Every status other than RUNING, including a completion after a failed pathfind, is
            // reported as Success.
            return ctx.status == CompStatus.RUNING ? BehaviorStatus.Running : BehaviorStatus.Success;
        }
    }

    /// <summary>
    /// Replaces the tree the host uses for the given action type and phase with the tree source
    /// whose instance id is action. An id that does not resolve leaves the host unchanged, and the
    /// node still completes.
    /// </summary>
    [Tree("scene:changeActionSource")]
    public sealed class SceneNpc_ChangeActionSource : SceneActBase
    {
        public ActionType mode;
        public ActionPhase phase;
        public int action;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var source = GameObjectUtils.InstanceIdToObject<game.mono.ai.TreeSource<SceneActRoot>>(action);
            if (source)
            {
                input.host.actionCollection.Change(mode, phase, source);
            }

            var ctx = GetContext<DefaultContext>(input);
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            return BehaviorStatus.Success;
        }
    }

    /// <summary>
    /// Sets the host's action mode and completes at once.
    /// </summary>
    [Tree("scene:changeMode")]
    public sealed class SceneNpc_ChangeMode : SceneActBase
    {
        public ActionMode mode;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            input.host.mode = mode;
            var ctx = GetContext<DefaultContext>(input);
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            return BehaviorStatus.Success;
        }
    }

    /// <summary>
    /// Sets the host's relation, Enemy unless configured otherwise, and completes at once.
    /// </summary>
    [Tree("scene:changeRelation")]
    public sealed class SceneNpc_ChangeRelatioin : SceneActBase
    {
        public Relation relation = Relation.Enemy;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            input.host.relation = relation;
            var ctx = GetContext<DefaultContext>(input);
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            return BehaviorStatus.Success;
        }
    }

    /// <summary>
    /// Replaces the host's think tree for phase with the personality tree source whose instance id
    /// is think.
    /// </summary>
    [Tree("scene:changeThink")]
    public sealed class SceneNpc_ChangeThink : SceneActBase
    {
        public int think = -1;
        public ThinkPhase phase;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            // Completion is set first, so the early return for a missing source still completes
            // the node after logging.
            ctx.status = CompStatus.COMPLETE;

            var source = GameObjectUtils.InstanceIdToObject<game.mono.ai.TreeSource<PersonalityRoot>>(think);
            if (!source)
            {
                GlobalLogger.Error($"no think tree found by id ={think}");
                return;
            }

            input.host.thinkCollection.Change(phase, source);
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
