/*
 * Runs one fire-fx behaviour tree for a host entity and holds the state its nodes reach through
 * IFireFxControl: targets, hit and bounce counts, and time scale. The expected order is
 * construction, SetVO to copy the attack data, Enter to start watching and register the preset
 * target, then Tick every frame. Tick fills the shared input and updates the run node until it
 * stops returning Running. It then resets animator speed, raises completeEvent and sets Done.
 * Dispose stops the root, drops listeners, restores animator speed and releases the input and
 * output.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using pure.assetdb;
using pure.behavior;
using pure.database;
using pure.database.tree;
using pure.stateMachine;
using pure.ticker;
using pure.utils.animation;
using pure.utils.events;
using pure.utils.memory;
using pure.utils.task;
using pure.utils.timeScale;

using game.ai.entity;
using game.ai.machine.vo;
using game.manager;
using game.mono.range;
using game.physic;


namespace game.ai.firefx
{
    public class FxFireRunner : IFireFxControl, IBTRunner, IDisposable
    {
        public class FxFireEvent : SimpleEvent
        {            
        }

        public bool bulletUnlocked { get; set; }
        public double startTime { get; set; }
        public int runnerId { get; set; }
        public string sourceKey => root == null ? string.Empty : root.treeSourceKey;
        public int sourceId => root == null ? -1 : root.treeSourceId;
        public FireFxEnirorment enirorment { get; set; }
        public long skill { get; private set; }
        public IAttackSource fxSource { get; private set; }
        public AttackVO vo { get; private set; }
        public int fxIndex { get; private set; } 
        public float fireRangeMul { get; private set; }
        public FxFireEvent completeEvent { get; private set; }
        public IFireFxControl controller => this;
        public TimeScale presetTimeScale { get; private set; }

        public int maxTargets { get; }
        public int totalHitQty { get; set; }
        /// <summary>
        /// Summed over targetHit on every read, e.g. one target hit twice and another once gives 3.
        /// </summary>
        public int totalHitCount
        {
            get
            {
                int count = 0;
                foreach (var each in targetHit)
                {
                    count += each.Value;
                }
                return count;
            }
        }
        public bool breakale { get; set; }
        public IModelEntity host { get; }
        public IModelEntity presetTarget { get; set; }
        /// <summary>
        /// Starts as an empty buffer and is copied into the input on each Tick.
        /// </summary>
        public IModelEntity[] potentialTargets { get; set; } = ZeroBuffer<IModelEntity>.Buffer;
        public Vector3 targetPos { get; set; }
        public IDictionary<long, int> bulletBounceTargets { get; } = new Dictionary<long, int>();
        public IDictionary<long, int> targetHit { get; } = new Dictionary<long, int>();
        public bool Done { get; private set; }
        protected FireFxRoot root { get; }

        private readonly TimeScaleList _timeScaleData = new TimeScaleList();
        public FxFireRunner(IModelEntity hero, FireFxRoot comp) : this(hero, comp, comp)
        { }
        /// <summary>
        /// runNode is the node that Tick updates, while comp supplies the source key, work data,
        /// pause, resume and stop. A null comp or hero throws. The space is the nav scene's
        /// transform only when that scene is dynamic, and null otherwise.
        /// </summary>
        public FxFireRunner(IModelEntity hero, FireFxRoot comp, BehaviorTree<FireFxInput, FireFxOutput> runNode)
        {
            _runRoot = runNode;
            root = comp ?? throw new Exception("no comp");
            host = hero ?? throw new Exception("no host");
            completeEvent = new FxFireEvent();
            presetTimeScale = new TimeScale(1, 1);
            maxTargets = 1;
            Done = false;
            runnerId = hero.runtimeId;
            root.treeSourceKey = root.sourceFile;
            _input.root = comp;
            _input.workData = comp.GetWorkData();
            enirorment = new FireFxEnirorment
            {
                display = FireDisplay.Fight,
                fightable = true,
                forceLayer = false, layer = 0,
                space = hero.navScene != null && hero.navScene.dynamic ? hero.navScene.transform : null
            };
        }

        public TimeScale GetTimeScale(double now)
        {
            return presetTimeScale * _timeScaleData.GetScale(now, host.time.frame);
        }
        void IFireFxControl.AddTimeScale(TimeScaleData item)
        {
            _timeScaleData.Add(item);
        }
        void IFireFxControl.PopTimeScale()
        {
            _timeScaleData.Pop();
        }
        /// <summary>
        /// Overwrites the preset time scale set by the constructor with the attack's animSpeed.
        /// Call it before Enter, so that presetTarget is known there.
        /// </summary>
        public IFireFxControl SetVO(AttackVO value, int idx)
        {
            vo = value;
            fxIndex = idx;
            fireRangeMul = vo.fireRangeMul;
            skill = vo.skillId;
            presetTarget = vo.target;
            fxSource = vo.source;
            presetTimeScale = TimeScale.one * vo.animSpeed;
            return this;
        }

        /// <summary>
        /// Records the preset target as bounced once. Dictionary.Add throws on a duplicate id, so
        /// Enter must run only once while that target is present.
        /// </summary>
        public void Enter()
        {
            TreeFactory.StartWatch(this);
            if (presetTarget != null)
            {
                bulletBounceTargets.Add(presetTarget.id, 1);
            }
        }

        private FireFxInput _input = new FireFxInput();
        private FireFxOutput _output = new FireFxOutput();
        private float _animSpeed = 1;

        /// <summary>
        /// newTargets is cleared first, so it only holds targets found during this update. Any
        /// status other than Running ends the run.
        /// </summary>
        public virtual void Tick(double now)
        {
            _input.now = now;
            _input.potentialTargets = potentialTargets;
            if (_input.newTargets.Count > 0)
            {
                _input.newTargets.Clear();
            }
            _input.ctrl = this;
            update_animspeed(now);
            if (BehaviorTree_Root<FireFxInput, FireFxOutput>.UpdateAsRoot(_runRoot, _input,
                _output) != BehaviorStatus.Running)
            {
                clear_animation_speed();
                completeEvent.Invoke();
                Done = true;
            }
        }

        /// <summary>
        /// Always throws; Dispose ends a runner.
        /// </summary>
        [Obsolete]
        public void Exit()
        {
            throw new Exception("please use dispose instead");
        }

        public void Pause()
        {
            if (root != null)
            {
                root.Pause(_input, _output);
            }
        }

        public void Resume()
        {
            if (root != null)
            {
                root.Resume(_input, _output);
            }
        }

        public virtual IBullet CreateBullet(BulletEmitBase emitter)
        {
            return new Bullet(root, emitter)
            {
                ticker = EntityManager.ticker
            };
        }

        /// <summary>
        /// The animator job is sent only when the speed changes by more than 0.0001. _animSpeed
        /// starts at 1, so a run at normal speed never sends one.
        /// </summary>
        private void update_animspeed(double now)
        {
            var speed = GetTimeScale(now).GetScale(_input.timeScaleType);
            if (Math.Abs(speed - _animSpeed) > 0.0001f)
            {
                _animSpeed = speed;
                new AnimatorSpeedJob().Call(host, speed);
            }
        }

        /// <summary>
        /// Restores animator speed to 1 only if it was changed, then empties the stacked time-scale
        /// entries.
        /// </summary>
        private void clear_animation_speed()
        {
            if (host != null && Math.Abs(1 - _animSpeed) > 0.0001f)
            {
                new AnimatorSpeedJob().Call(host, 1);
            }
            _timeScaleData.Clear();
        }

        public bool isDisposed { get; private set; }

        /// <summary>
        /// Guarded by isDisposed, so repeated calls do nothing. On the finalizer path (disposing
        /// false), the root stop, listener removal and animator reset are skipped. Input and output
        /// are released on both paths.
        /// </summary>
        protected virtual void DoDispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }
            isDisposed = true;
            if (disposing)
            {
                if (root != null && _input != null && _output != null)
                {
                    root.Stop(_input, _output);
                }
                if (completeEvent != null)
                {
                    completeEvent.RemoveAllListeners();
                    completeEvent = null;
                }
                clear_animation_speed();
            }

            if (_input != null) {
                _input.Dispose();
            }
            if (_output != null) {
                _output.Dispose();
            }
            _output = null;
            _input = null;
            presetTimeScale = TimeScale.one;
            TreeFactory.StopWatch(this);
        }

        public void Dispose()
        {
            DoDispose(true);
            GC.SuppressFinalize(this);
        }

        ~FxFireRunner()
        {
            DoDispose(false);
        }

        private readonly BehaviorTree<FireFxInput, FireFxOutput> _runRoot;

        /// <summary>
        /// Walks every node of the root. A WAIT node is added only if its id is absent, but a
        /// RUNING node goes through Add, which throws if the dictionary already holds that id.
        /// </summary>
        public void CollectRunningInformation(Dictionary<int, TreeCore> to)
        {
            if (root == null)
            {
                return;
            }
            root.Foreach(o =>
            {
                switch (_input.workData.GetStatus(o.hierarchyId))
                {
                    case CompStatus.WAIT:
                        {
                            if (!to.ContainsKey(o.hierarchyId))
                            {
                                to.Add(o.hierarchyId, o);
                            }
                            return;
                        }
                    case CompStatus.RUNING:
                        to.Add(o.hierarchyId, o);
                        return;
                }
            }, true);
        }

        /// <summary>
        /// Static, so these debug settings are shared by every runner.
        /// </summary>
        public static SightDebug sightMode = SightDebug.None;
        public static Color sightColor = Color.red;

        public readonly List<SearchRangeDebuger> searchRanges = new List<SearchRangeDebuger>();
    }

    /// <summary>
    /// Plain data pairing sight data with a centre, orientation and colour.
    /// </summary>
    public class SearchRangeDebuger
    {
        public SightData sight;
        public Vector3 center;
        public float orient;
        public Color color;
    }
}
