/*
 * Bullet entity that runs a fire-fx behavior tree branch while moving through the scene.
 * IBullet.Init copies targets, emitter, launcher, controller and host from the firing input into
 * its own BulletInput, and copies the firing output's results. IBullet.Start registers the bullet
 * with the ticker and either starts the tree at once or waits out delay. Each Tick refreshes the
 * time scale, waits or updates the tree, then updates auxiliaries. It then either disposes the
 * bullet or reinserts it into the AOI if it moved. When the tree stops returning Running, the
 * bullet marks itself Done and disposes, which stops the tree, releases input and output, and
 * leaves its AOI block.
 */
using pure.assetdb;
using pure.behavior;
using game.physic;
using pure.physic;
using pure.stateMachine.core;
using pure.ticker;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using game.ai.entity;
using game.ai.machine.vo;
using game.asset;
using game.manager;
using pure.database.tree;
using pure.stateMachine;
using pure.utils.mathTools;
using pure.utils.memory;
using pure.utils.task;
using pure.utils.timeScale;

namespace game.ai.firefx
{
    public class Bullet : ComplexEntity, IBullet, IBulletLauncher, IMovable, IRotatable, IComplexEntity, IEntity, ITicker, IDisposable, IScalable, IBTRunner, IRunner
    {
        /// <summary>
        /// Changed only through MoveTo, which also records prevPosition and flags the Position
        /// invalidation.
        /// </summary>
        [NonSerialized] private Vector3 _position;
        /// <summary>
        /// Yaw in degrees around Y. Both the orientation and rotate setters keep it in step with
        /// _rotate.
        /// </summary>
        [NonSerialized] private float _orientation;
        private Quaternion _rotate;

        /// <summary>
        /// WAIT while delay runs, RUNING while the tree updates, COMPLETE after finishing or
        /// disposal. Tick returns at once in COMPLETE or FAILURE.
        /// </summary>
        private CompStatus _status;
        private double _prevTime;
        /// <summary>
        /// _prevTime and _passTime accumulate scaled delay time. _startTime is the host-clock time
        /// the tree started, and bulletLife is measured from it.
        /// </summary>
        private double _passTime;
        private double _startTime;

        private FireFxRoot _root;
        private BehaviorTree<FireFxInput, FireFxOutput> _node;
        
        /// <summary>
        /// Extra time scales pushed and popped through IBullet. They are combined with the
        /// controller's scale on each tick.
        /// </summary>
        private TimeScaleList _timeScales = new TimeScaleList();
        
        private BulletInput _input = new BulletInput();
        private BulletOutput _output = new BulletOutput();

        /// <summary>
        /// Flags changes made this frame. MoveTo adds Position, and Tick clears it after the AOI
        /// update.
        /// </summary>
        private InvalidateCache _invalidate;

        public bool debuging { get; set; }

        public float speed
        {
            get => 0;
            set { }
        }

        public Vector3 localPosition => position;

        public float radius { get; set; }

        public float height { get; set; }

        public IAoi aoi => SceneCenter.aoi;

        public PhysicStatus physicStatus { get; set; }

        public Movement movement { get; set; }

        public IAoiBlock aoiblock { get; set; }
        
        public int runnerId { get; private set; }
        /// <summary>
        /// Gives -1 and an empty key once disposal has released the root.
        /// </summary>
        public int sourceId => _root == null ? -1 : _root.treeSourceId;
        public string sourceKey => _root == null ? string.Empty : _root.treeSourceKey;
        public bool Done { get; private set; }

        public Vector3 velocity { get; set; }

        public Vector3 preferVelocity { get; set; }

        public float maxSpeed { get; set; }

        public int triangle { get; set; }

        public short navLayer { get; set; }

        public IPhysicScene navScene { get; }

        public RvoData rvo { get; set; }

        public FireFxEnirorment enirorment { get; set; }
        public Vector3 prevPosition { get; private set; }
        
        public Vector3 position => _position;

        public float orientation
        {
            get => _orientation;
            set
            {
                // Changes of 1e-5 degrees or less are ignored, so the quaternion is not rebuilt
                // for noise.
                if (Mathf.Abs(_orientation - value) <= 1e-5f) return;
                _orientation = value;
                _rotate = Quaternion.Euler(new Vector3(0, _orientation, 0));
            }
        }

        public float localOrient => _orientation;

        public Quaternion rotate
        {
            get => _rotate;
            // Only the Y Euler angle reaches _orientation. A later orientation set rebuilds
            // _rotate from yaw alone and drops any pitch or roll.
            set { _rotate = value; _orientation = value.eulerAngles.y; }
        }

        public Vector3 groudPosition { get; set; }

        public bool stopped { get; set; }

        public int cntBounce { get; set; }

        public OrientMode orientMode { get; set; }

        public bool isFlyBullet { get; set; }

        public bool playing { get; set; }
        
        public int groupPhase { get; set; }
        public int loops { get; set; }

        public bool autoDispose { get; set; } 
        public Vector3 destinty { get; set; }

        public IDictionary<long, int> targetHit { get; } = new Dictionary<long, int>();
        
        public List<IBulletRenderModifier> modifiers { get; }
        
        public IFireFxControl controller { get; private set; }
        
        public IModelEntity host { get; private set; }

        public int index { get; set; }

        public int cntSibling { get; set; }
        
        public bool visible { get; set; } = true;

        public float delay { get; set; }
        
        public TimeScaleType delayScaleType { get; set; }
        
        public TimeScaleType timeScaleType { get; private set; }
        
        public TimeScale timeScale { get; private set; }

        public IModelEntity target { get; set; }

        public float scale { get; set; }

        public Bullet(FireFxRoot root, BehaviorTree<FireFxInput, FireFxOutput> node)
        {
            _root = root;
            _node = node;
            _input.root = root;
            // The root's work data holds per-node status for this bullet's input.
            // CollectRunningInformation reads it.
            _input.workData = root.GetWorkData();
            triangle = -1;
            timeScale = new TimeScale(1f, 1f);
            navScene = null;
            runnerId = -1;
            scale = 1;
            
            modifiers = new List<IBulletRenderModifier>();
        }

        void IBullet.Init(BulletEmitBase emit, IBulletLauncher launcher, FireFxInput input, FireFxOutput output)
        {
            _input.potentialTargets = input.ctrl.potentialTargets;
            _input.currentTarget = input.currentTarget;
            // The target ids are copied one by one into this bullet's own set.
            foreach (long e in input.targets) _input.targets.Add(e);
            _input.emit = emit;
            _input.launcher = launcher;
            _input.ctrl = input.ctrl;
            cntSibling = emit.numParticle;
            controller = input.ctrl;
            host = input.host;
            _output.CopyResultFrom(output);
            _input.bullet = this;
            // runnerId stays -1 until Init gives it the host's runtime id.
            runnerId = input.host.runtimeId;
            enirorment = controller.enirorment;
        }

        void IBullet.Start()
        {
            ticker.Add(this);
            // A delay of exactly 0 starts the tree at once. Any other value waits in WAIT,
            // measured from the host's current time.
            if (delay.Equals(0))
            {
                do_start();
            }
            else
            {
                _status = CompStatus.WAIT;
                _prevTime = host.time.time;
            }
            TreeFactory.StartWatch(this);
        }

        public override void Initialize()
        {
        }

        void IBullet.AddTimeScale(TimeScaleData val)
        {
            _timeScales.Add(val);
        }

        void IBullet.PopTimeScale()
        {
            _timeScales.Pop();
        }
        
        void IRunner.Enter()
        {
        }
        
        public override void Tick(double now)
        {
            // Refreshed first, so both the delay wait and the tree use this frame's scale.
            update_timescale(now);

            switch (_status)
            {
                case CompStatus.COMPLETE:
                case CompStatus.FAILURE:
                    return;
                case CompStatus.WAIT:
                    // Adds the scaled time since _prevTime to _passTime. The tree starts on the
                    // tick where this reaches delay, but its first update comes on the next tick,
                    // because the switch breaks.
                    timeScale.CalcTime(now, delayScaleType, ref _prevTime, ref _passTime);
                    if (_passTime >= delay)
                    {
                        do_start();
                    }
                    break;
                case CompStatus.RUNING:
                    update_tree(now);
                    break;
            }

            // Finishing the tree has already disposed the bullet, so auxiliaries and the AOI must
            // not be touched afterwards.
            if (_status == CompStatus.COMPLETE) return;

            base.UpdateAuxiliary(now);

            if (willDispose)
            {
                Dispose();
            }
            else
            {
                // A move this frame sets Position; the bullet is put back in the AOI only when
                // displayed for a fight.
                if (_invalidate.Contains(InvalidateType.Position))
                {
                    _invalidate.Clear();
                    if (aoi != null && enirorment.display == FireDisplay.Fight)
                        aoi.Insert(this);
                }
            }
        }

        void IRunner.Exit()
        {
        }

        void IRunner.Pause()
        {
            // Pause and Resume go to each direct child of the tree, with this bullet's input and
            // output.
            if (_node != null)
                for (int i = 0; i < _node.numChildren; i++)
                    _node.GetChildAt(i).Pause(_input, _output);
        }

        void IRunner.Resume()
        {
            if (_node != null)
                for (int i = 0; i < _node.numChildren; i++)
                    _node.GetChildAt(i).Resume(_input, _output);
        }

        
        #region private methods

        private void do_start()
        {
            // bulletLife is measured from this moment on the host clock, so delay time is
            // excluded.
            _startTime = host.time.time;
            _status = CompStatus.RUNING;
        }

        private void update_tree(double now)
        {
            if (_root != null)
            {
                _input.now = now;
                _input.bulletLife = (float)(now - _startTime);
                _input.newTargets.Clear();
                // Any result other than Running, whether success or failure, ends the bullet.
                if (bt_update(_node, _input, _output) != BehaviorStatus.Running)
                {
                    _status = CompStatus.COMPLETE;
                    Done = true;
                    Dispose();
                }
            }
        }

        /// <summary>
        /// Runs the children in order as a sequence. Disabled children and those already COMPLETE
        /// for this input are skipped, Success moves on to the next, and Failure or Running returns
        /// at once. For example, with A complete and B returning Running, C is not updated this
        /// tick.
        /// </summary>
        private static BehaviorStatus bt_update(BehaviorTree<FireFxInput, FireFxOutput> node, FireFxInput input, FireFxOutput output)
        {
            for (int i = 0; i < node.numChildren; i++)
            {
                var child = node.GetChildAt(i);
                if (child.enabled && child.GetStatus(input) != CompStatus.COMPLETE)
                {
                    var bs = child.Update(input, output);
                    switch (bs)
                    {
                        case BehaviorStatus.Success:
                            break;
                        case BehaviorStatus.Failure:
                        case BehaviorStatus.Running:
                            return bs;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }
            return BehaviorStatus.Success;
        }

        #endregion
        
        #region IMovable

        float IMovable.DistanceTo(IMovable tgt)
        {
            if (ReferenceEquals(tgt, this)) return 0;
            // Gap between the two surfaces: centre distance minus both radii. Overlapping bodies
            // give a negative value.
            return (tgt.position - position).magnitude - (tgt.radius + radius);
        }

        void IMovable.MoveTo(Vector3 coords)
        {
            if (position == coords) return;
            // prevPosition is captured only on the first move of a frame, so several moves in one
            // tick keep the start-of-frame position.
            if (!_invalidate.Contains(InvalidateType.Position))
            {
                prevPosition = _position;
                _invalidate.Add(InvalidateType.Position);
            }
            _position = coords;
        }
        
        public void LookAt(Vector3 tgt)
        {
            orientation = VectorMath.CalcOrientation(tgt - position);
        }

        public void LookAt(IMovable tgt)
        {
            if (tgt == null) return;
            LookAt(tgt.position);
        }
        
        #endregion
        
        #region IEntity
        
        private void update_timescale(double now)
        {
            if (controller != null)
            {
                timeScaleType = _input.timeScaleType;
                // Combined scale: the controller's scale times the scale from the pushed list. It
                // is skipped until Init sets controller.
                timeScale = controller.GetTimeScale(now) * _timeScales.GetScale(now, time.frame);
            }
        }
        
        #endregion
        
        #region Dispose

        private void dispose_self()
        {
            // The tree is stopped only while input and output still exist, because Stop needs
            // both. A second dispose finds _node null and skips this step.
            if (_node != null && _input != null && _output != null)
            {
                _node.Stop(_input, _output);
                _node = null;
            }
            _input?.Dispose();
            _output?.Dispose();
            _timeScales?.Dispose();
            _timeScales = null;
            _input = null;
            _output = null;
            _root = null;
            _node = null;
            // COMPLETE makes any later Tick return at once.
            _status = CompStatus.COMPLETE;
            if (aoiblock != null)
            {
                aoiblock.Remove(this);
            }
            TreeFactory.StopWatch(this);
        }

        protected override void DoDispose(bool disposing)
        {
            base.DoDispose(disposing);
            dispose_self();
        }

        void IBTRunner.CollectRunningInformation(Dictionary<int, TreeCore> to)
        {
            if (_node == null) return;
            // Adds each node whose work-data status is RUNING. The first node seen for a hierarchy
            // id wins, and later duplicates are ignored.
            _node.Foreach(o =>
            {
                if (_input.workData.GetStatus(o.hierarchyId) == CompStatus.RUNING && !to.ContainsKey(o.hierarchyId))
                {
                    to.Add(o.hierarchyId, o);
                }
            }, true);
        }
        
        #endregion
    }
}
