/*
 * Condition nodes for scene act trees. Each one runs a check in OnStart and stores the outcome as
 * a CompStatus in its per-input context. OnUpdate maps COMPLETE to Success and anything else to
 * Failure. The exception is nodes with untilSuccess: they keep a RUNING status, re-check on each
 * update and report Running until the check passes. Several checks have debug fields that replace
 * the real result while the scene is being debugged or when the game is not in game mode.
 */
using game.ai.entity;
using game.lua;
using game.mono.data;
using game.physic;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.enumeration;
using pure.utils.mathTools;
using UnityEngine;

namespace game.ai.scenetree
{
    [Tree("scene:con_hasstation")]
    public class SceneCon_HasStation : SceneActBase
    {
        public int station;
        public bool untilSuccess;
        public bool compare;
        public bool debug;
        public bool debugValue;

        /// <summary>
        /// A pass at start completes the node; otherwise the node either waits (untilSuccess) or
        /// fails at once.
        /// </summary>
        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            if (get_result(input.host))
            {
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            ctx.status = untilSuccess ? CompStatus.RUNING : CompStatus.FAILURE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            if (ctx.status == CompStatus.RUNING)
            {
                if (get_result(input.host))
                {
                    ctx.status = CompStatus.COMPLETE;
                }
            }

            return ctx.status == CompStatus.COMPLETE
                ? BehaviorStatus.Success
                : untilSuccess
                    ? BehaviorStatus.Running
                    : BehaviorStatus.Failure;
        }

        /// <summary>
        /// With scene debugging and debug both on, debugValue is returned unchanged. Otherwise the
        /// node passes when HasStationRecord equals compare, so with compare false it passes when
        /// no record exists.
        /// </summary>
        bool get_result(IModelEntity en)
        {
            if (AssetUtils.isSceneDebuging && this.debug)
            {
                return debugValue;
            }

            return StationManager.HasStationRecord(get_station_id(en)) == compare;
        }

        /// <summary>
        /// A station value other than -1 is looked up as an instance id. If station is -1 or that
        /// lookup finds nothing, an NpcFuncStation_Dll stored as extra data on an Aux_Npc host is
        /// used instead. Finding neither throws a UnityException that names the station value.
        /// </summary>
        int get_station_id(IModelEntity host)
        {
            var st = (station != -1
                ? pure.utils.memory.GameObjectUtils.InstanceIdToObject<game.mono.data.npc.NpcFuncStation_Dll>(station)
                : null);
            if (!st)
            {
                if (host.data is Aux_Npc aux)
                {
                    st = aux.GetExtraData<game.mono.data.npc.NpcFuncStation_Dll>();
                }
            }

            if (!st || st == null)
            {
                throw new UnityException("no post found at " + station);
            }

            return st.stationId;
        }
    }

    [Tree("scene:con_gender")]
    public sealed class SceneCon_Gender : SceneActBase
    {
        public Gender gender;

        /// <summary>
        /// The gender is read only here; later updates just report the stored result.
        /// </summary>
        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            ctx.status = BridgeCallEntity.gender == (int) gender ? CompStatus.COMPLETE : CompStatus.FAILURE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Failure;
        }
    }

    [Tree("scene:con_action_mode")]
    public sealed class SceneCon_ActionMode : SceneActBase
    {
        public ActionMode mode;
        public bool value;

        /// <summary>
        /// value sets the polarity: with value false, the node passes only when the host's mode
        /// differs from mode.
        /// </summary>
        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            var cmp = input.host.mode == this.mode;
            ctx.status = cmp == value ? CompStatus.COMPLETE : CompStatus.FAILURE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            return ctx.status != CompStatus.COMPLETE ? BehaviorStatus.Failure : BehaviorStatus.Success;
        }
    }

    [Tree("scene:con_career")]
    public sealed class SceneCon_Career : SceneActBase
    {
        public int careerId;

        /// <summary>
        /// Like the gender check, the career is compared against BridgeCallEntity.careerId only at
        /// start.
        /// </summary>
        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            ctx.status = BridgeCallEntity.careerId == this.careerId ? CompStatus.COMPLETE : CompStatus.FAILURE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            return ctx.status != CompStatus.COMPLETE ? BehaviorStatus.Failure : BehaviorStatus.Success;
        }
    }

    [Tree("scene:con_hasScene")]
    public class SceneCon_HasScene : SceneActBase
    {
        public int sceneId;
        public bool compare;
        public bool debug;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            ctx.status = this.check() ? CompStatus.COMPLETE : CompStatus.FAILURE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            return ctx.status != CompStatus.COMPLETE ? BehaviorStatus.Failure : BehaviorStatus.Success;
        }

        /// <summary>
        /// During scene debugging, debug is returned directly and compare is not applied.
        /// </summary>
        bool check()
        {
            if (AssetUtils.isSceneDebuging)
            {
                return this.debug;
            }

            return game.scene.SceneManager.HasEnterScene(this.sceneId) == compare;
        }
    }
    
    [Tree("scene:con_hasMission")]
    public class SceneCon_HasMission : SceneActBase
    {
        public int missionId;
        public bool compare;
        public MissionStatus missionStatus;
        public bool untilSuccess;
        public bool debug;
        public bool useDebug;

        /// <summary>
        /// Caches whether the mission currently has the requested status. OnMissionChange refreshes
        /// the cache from the Lua bridge, and Clean resets the fields and unregisters that
        /// listener.
        /// </summary>
        class Context : BTContext
        {
            internal bool hasMission;
            internal int missionId;
            internal int missionStatus;

            internal void OnMissionChange()
            {
                hasMission = game.lua.BridgeLuaMissionManager.HasMission(missionId, missionStatus);
            }

            protected override void Clean()
            {
                base.Clean();
                this.hasMission = false;
                this.missionId = -1;
                this.missionStatus = 0;
                game.lua.BridgeLuaMissionManager.RemoveListener(this.OnMissionChange);
            }
        }

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.missionId = missionId;
            ctx.missionStatus = (int)missionStatus;
            // The cache is filled once before the first check; the change listener is added only
            // if the node is left waiting.
            ctx.OnMissionChange();
            this.UpdateContext(ctx, input.mode);
            if (ctx.status == CompStatus.RUNING)
            {
                game.lua.BridgeLuaMissionManager.AddListener(ctx.OnMissionChange);
            }
        }

        /// <summary>
        /// A match with compare completes the node. A mismatch waits only when untilSuccess is set
        /// and the mode is Normal, so in Quick mode a mismatch fails instead of waiting.
        /// </summary>
        void UpdateContext(Context ctx, ProcessMode mode)
        {
            if (this.HasMission(ctx) == this.compare)
            {
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            if (untilSuccess && mode == ProcessMode.Normal)
            {
                ctx.status = CompStatus.RUNING;
                return;
            }

            ctx.status = CompStatus.FAILURE;
        }

        /// <summary>
        /// While RUNING, re-checks the cached flag, which changes only through the mission
        /// listener.
        /// </summary>
        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.RUNING)
            {
                this.UpdateContext(ctx, input.mode);
            }

            return ctx.status != CompStatus.RUNING
                ? ctx.status == CompStatus.COMPLETE
                    ? BehaviorStatus.Success
                    : BehaviorStatus.Failure
                : BehaviorStatus.Running;
        }

        /// <summary>
        /// useDebug and scene debugging together substitute debug for the real mission state.
        /// </summary>
        bool HasMission(Context ctx)
        {
            return AssetUtils.isSceneDebuging && useDebug ? this.debug : ctx.hasMission;
        }
    }
    
    [Tree("scene:con_hasThing")]
    public sealed class SceneCon_HasThing : SceneActBase
    {
        public string source;
        public int sourceId;
        public ValueCompareType compare;
        public float value;
        public bool debug;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            ctx.status = this.check() ? CompStatus.COMPLETE : CompStatus.FAILURE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            return ctx.status != CompStatus.COMPLETE ? BehaviorStatus.Failure : BehaviorStatus.Success;
        }

        /// <summary>
        /// Outside game mode with debug set, the check passes unconditionally; otherwise the
        /// looked-up thing is compared against value using compare.
        /// </summary>
        bool check()
        {
            if (!AssetUtils.isGameMode && this.debug)
            {
                return true;
            }

            return BridgeCallLua.GetThing(source, this.sourceId).Compare(this.value, compare);
        }
    }

    [Tree("scene:con_distanceCompare")]
    public sealed class SceneCon_DistanceCompare : SceneActBase
    {
        /// <summary>
        /// The measured host-to-target distance is compared against this limit, after the offset is
        /// converted with ToVec2.
        /// </summary>
        public float threshold = 0.5f;
        public TargetObject targetObj;
        public ValueCompareType compare;
        public bool untilSuccess;

        class Context : BTContext
        {
            internal object target;

            /// <summary>
            /// Only GameObject or IMovable targets yield a position; any other target makes the
            /// check fail.
            /// </summary>
            internal bool Get(out Vector3 pos)
            {
                pos = Vector3.zero;
                if (target is GameObject go)
                {
                    pos = go.transform.position;
                    return true;
                }

                if (target is IMovable m)
                {
                    pos = m.position;
                    return true;
                }

                return false;
            }

            protected override void Clean()
            {
                base.Clean();
                this.target = null;
            }
        }

        /// <summary>
        /// distance.Compare(threshold, compare) puts the measured distance on the left, so compare
        /// reads as distance versus threshold.
        /// </summary>
        bool check(Context ctx, IMovable host)
        {
            if (!ctx.Get(out var position))
            {
                return false;
            }

            var distance = (host.position - position).ToVec2().magnitude;
            return distance.Compare(threshold, compare);
        }

        /// <summary>
        /// A target that TryGet cannot resolve fails the node at once, even when untilSuccess is
        /// set. A resolved target is kept in the context and re-measured on each update while the
        /// node waits.
        /// </summary>
        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (!targetObj.TryGet(input.host, out ctx.target))
            {
                ctx.status = CompStatus.FAILURE;
                return;
            }

            if (check(ctx, input.host))
            {
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            ctx.status = untilSuccess ? CompStatus.RUNING : CompStatus.FAILURE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.RUNING)
            {
                if (check(ctx, input.host))
                {
                    ctx.status = CompStatus.COMPLETE;
                }
            }

            return ctx.status != CompStatus.RUNING
                ? ctx.status == CompStatus.COMPLETE
                    ? BehaviorStatus.Success
                    : BehaviorStatus.Failure
                : BehaviorStatus.Running;
        }
    }
}
