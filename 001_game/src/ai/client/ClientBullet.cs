/*
 * Client-side bullet whose position follows a point supplied from outside in serverPos. Each Tick
 * eases position toward serverPos unless binding is set, then updates auxiliaries. The bullet
 * disposes when flagged or once it has lived longer than 120 time units. Many IBullet members here
 * are plain storage or no-ops. MoveTo and the smoothing step both record prevPosition and reinsert
 * the bullet into the scene aoi. host is resolved lazily from owner and cached, and disposal
 * removes the bullet from its aoi block.
 */
using game.ai.entity;
using game.ai.firefx;
using game.manager;
using game.physic;
using pure.physic;
using pure.scene.asset;
using pure.stateMachine;
using pure.stateMachine.core;
using pure.ticker;
using pure.utils.memory;
using pure.utils.timeScale;
using System.Collections.Generic;
using UnityEngine;

namespace game.ai.client
{
    public class ClientBullet : ComplexEntity, IBullet
    {
        private IModelEntity _host;

        public float scale
        {
            // Scale defaults to 1 rather than 0.
            get; set;
        } =1f;
        public UnityEngine.Transform space
        {
            get;
            set;
        }

        public bool debuging
        {
            get;
            set;
        }

        public Vector3 destinty
        {
            get;
            set;
        }

        public bool sycnLayer
        {
            get;
            set;
        }

        public int spaceLayer
        {
            get;
            set;
        }

        public long owner
        {
            get;
            set;
        }

        public bool playing
        {
            get
            {
                // This bullet always reports itself as playing, and the setter discards any value.
                return true;
            }
            set
            {
            }
        }

        public bool stopped
        {
            get;
            set;
        }

        public FireFxEnirorment enirorment { get; set; }
        public Vector3 prevPosition { get; private set; }

        public bool isFlyBullet
        {
            get;
            set;
        }

        public Vector3 groudPosition
        {
            get;
            set;
        }

        public float delay
        {
            get; 
            set;
        }

        public TimeScaleType delayScaleType
        {
            get;
            set;
        }

        public OrientMode orientMode
        {
            get;
            set;
        }

        /// <summary>
        /// Nothing is set up from the emitter here; the bullet's state comes from its properties
        /// and serverPos.
        /// </summary>
        public void Init(BulletEmitBase emit, IBulletLauncher launcher, FireFxInput input, FireFxOutput output)
        {

        }

        public bool visible
        {
            get;
            set;
        }

        public int index
        {
            get;
            set;
        }

        public int cntSibling
        {
            get;
            set;
        }

        public int cntBounce
        {
            get;
            set;
        }

        public IModelEntity target
        {
            get;
            set;
        }

        public IFireFxControl controller
        {
            get
            {
                return null;
            }
        }

        public IModelEntity host
        {
            get
            {
                // The lookup runs only while nothing is cached and owner is nonzero. A lookup that
                // finds nothing leaves _host null, so it is retried on the next access.
                if (_host == null && owner != 0)
                {
                    _host = EntityManager.Find<IModelEntity>(owner);
                }
                return _host;
            }
        }
        public void AddTimeScale(TimeScaleData val)
        {
        }

        public void PopTimeScale()
        {
        }

        public TimeScale timeScale
        {
            get;
            set;
        }

        public TimeScaleType timeScaleType
        {
            get;
            set;
        }

        public float DistanceTo(IMovable tgt)
        {
            if (tgt != null)
            {
                // A null target gives a distance of 0.
                return (tgt.position - this.position).magnitude;
            }
            return 0f;
        }

        public void LookAt(UnityEngine.Vector3 p)
        {
        }

        public void LookAt(IMovable p)
        {
        }

        public UnityEngine.Vector3 position
        {
            get;
            private set;
        }

        public UnityEngine.Vector3 localPosition
        {
            get
            {
                return this.position;
            }
        }

        public void MoveTo(UnityEngine.Vector3 p)
        {
            // An unchanged point keeps prevPosition and skips the aoi reinsert.
            if (this.position != p)
            {
                this.prevPosition = this.position;
                this.position = p;
                if (this.aoi != null)
                {
                    this.aoi.Insert(this);
                }
            }
        }

        public float radius
        {
            get;
            set;
        }

        public float height
        {
            get;
            set;
        }

        public override void Initialize()
        {
        }

        public float speed
        {
            get;
            set;
        }

        public IAoiBlock aoiblock
        {
            get;
            set;
        }

        public IAoi aoi
        {
            get;
        }

        public PhysicStatus physicStatus
        {
            get;
            set;
        }

        public Movement movement
        {
            get;
            set;
        }

        private Vector3 _velocity;
        public Vector3 velocity
        {
            get
            {
                return this._velocity;
            }
            set
            {
                // Assigning zero is ignored, so this setter only ever stores nonzero velocities.
                // SmoothDamp in update_position writes _velocity directly through ref.
                if (value != Vector3.zero)
                {
                    _velocity = value;
                }
            }
        }

        public Vector3 preferVelocity
        {
            get;
            set;
        }

        public float maxSpeed
        {
            get;
            set;
        }

        public int triangle
        {
            get;
            set;
        }

        public short navLayer
        {
            get;
            set;
        }

        public IPhysicScene navScene
        {
            get
            {
                return null;
            }
        }

        public RvoData rvo
        {
            get;
            set;
        }

        public Quaternion rotate { get; set; }

        public float orientation { get; set; }

        public float localOrient
        {
            get
            {
                return this.orientation;
            }
        }

        public ClientBullet()
        {
          
            // The scene aoi and root transform are captured once at construction, and the birth
            // time starts the lifetime limit.
            this.aoi = SceneCenter.aoi;
            if (SceneCenter.root)
            {
                this.space = SceneCenter.root.transform;
            }
            this.physicStatus = PhysicMode.None;
            this.visible = true;
            this.serverControl = true;
            _birth = SystemTime.GetTime();
            modifiers = new List<IBulletRenderModifier>();
            this.enirorment = new FireFxEnirorment()
            {
                space = SceneCenter.rootTransform,
                fightable = true,
                forceLayer = false
            };
        }
        /// <summary>
        /// Compared in Tick against now minus _birth, so Tick's now and SystemTime.GetTime must use
        /// the same clock and units.
        /// </summary>
        private const double MAX_BULLET_LIFE = 120d;
        private readonly double _birth;
        /// <summary>
        /// When true, smoothing stops and position changes only through MoveTo.
        /// </summary>
        public bool binding;

        public List<IBulletRenderModifier> modifiers { get; }
      

        public void Start()
        {
        }

        public override void Tick(double now)
        {
            if (this.isDisposed)
            {
                return;
            }
            // Position is updated before auxiliaries run, so they see this tick's position.
            this.update_position();
            base.UpdateAuxiliary(now);
            // Disposal is checked after auxiliaries run, so they get a final update on the tick
            // the bullet dies.
            if (this.willDispose || now - this._birth > MAX_BULLET_LIFE)
            {
                base.Dispose();
            }
        }

        private void update_position()
        {
            var cur = position;
            Vector3 new_pos = cur;
            if (!binding)
            {
                var smooth = GameTicker.bulletSmooth;
                var maxSpeed = GameTicker.bulletMaxSpeed;

                // Uses Unity's frame deltaTime rather than now. Starting at (0,0,0) with serverPos
                // at (10,0,0), the bullet closes the gap over roughly the smoothing time, never
                // faster than bulletMaxSpeed.
                new_pos = Vector3.SmoothDamp(cur, serverPos, ref _velocity, smooth, maxSpeed, UnityEngine.Time.deltaTime);
            }
            if (cur != new_pos)
            {
                this.prevPosition = this.position;
                this.position = new_pos;
                if (this.aoi != null)
                {
                    this.aoi.Insert(this);
                }
            }

        }
        public IDictionary<long, int> targetHit
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Target point for the smoothing step. It is written from outside the class.
        /// </summary>
        public Vector3 serverPos;

        protected override void DoDispose(bool disposing)
        {
            // Base disposal runs first, then the bullet leaves its aoi block if it has one.
            base.DoDispose(disposing);
            if (this.aoiblock != null)
            {
                this.aoiblock.Remove(this);
            }
        }
    }
}
