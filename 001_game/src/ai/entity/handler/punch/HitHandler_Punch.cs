/*
 * Plays an entity's reaction to a punch hit and moves the entity along the hit's path. Start picks
 * a chain of sub-tasks from the current stage and from whether the hit is a fly hit, and each Tick
 * advances that chain, then moves the entity horizontally and vertically. SetSelf must run before
 * SetPrev and Start, because both read `_self`. SetPrev copies stage, modes and, while in the air,
 * position from an earlier punch handler, so repeated hits continue one motion. Stop restores the
 * saved physic status and clears `_self`.
 */
using game.lua;
using game.mono.data;
using game.physic;
using pure.physic;
using pure.stateMachine;
using pure.utils.animation;
using pure.utils.mathTools;
using pure.utils.task;
using UnityEngine;

// ReSharper disable InconsistentNaming

namespace game.ai.entity.handler.punch {
	public class HitHandler_Punch : IHitHandler {
		/// <summary>
		/// Built fresh for each Start and Tick, and passed by ref to every sub-task; `punch` reads
		/// the setting through the entity's physic each time it is accessed.
		/// </summary>
		private struct context {
			internal HitHandler_Punch handler;
			internal double now;

			IModelEntity self => handler._self;
			IAuxPhysic   physic => self.physic;
			internal IPunchSetting punch => physic.punch;

		}

		/// <summary>
		/// Declaration order matters: `breakable` tests `stage &gt;= Lay`.
		/// </summary>
		private enum hit_stage {
			Stand,
			Air,
			Lay
		}

		private const float EPSILON = 0.0001f;

		private static readonly int APunch     = AnimatorType.GetHash("Punch");
		private static readonly int APunchMode = AnimatorType.GetHash("punchMode");

		private static readonly int APunchUp     = AnimatorType.GetHash("PunchUp");
		private static readonly int APunchDown   = AnimatorType.GetHash("PunchDown");
		private static readonly int APunchRoll   = AnimatorType.GetHash("PunchRoll");
		private static readonly int APunchLay    = AnimatorType.GetHash("PunchLay");
		private static readonly int APunchBounce = AnimatorType.GetHash("PunchBounce");
		private static readonly int APunchFin    = AnimatorType.GetHash("PunchFin");

		/// <summary>
		/// A static counter shared by every handler; each constructor takes the next value as
		/// `_uuid` for ToString.
		/// </summary>
		private static          int                count;

		public bool deadly {
			get; private set;
		}

		public bool done {
			get; private set;
		}

		/// <summary>
		/// False for the whole Air stage, even when the hit info allows breaking.
		/// </summary>
		public bool breakable => _info.breakable && ( _stageVo.stage == hit_stage.Stand || _stageVo.stage >= hit_stage.Lay );

		readonly int                  _uuid;
		readonly TaskSequence<context> _tasks;

		HitInfo          _info;
		IModelEntity     _self;
		HitAnimationTime _hitTime;
		int              _collideBuff;

		PhysicMode      _mode;
		stage_vo        _stageVo;
		Vector3         _position;
		Vector3         _velocity;
		Vector3         _startPos;
		float           _gravity;
		float           _vhlen;
		Vector3         _vh;
		NavLocationInfo _location;
		double          _startTime;
		double          _animStart;
		float           _delayBack;
		bool            _ignorehit;
		int             _setMode;
		int             _dirMode;

		bool _usePrevPos;

		/// <summary>
		/// Ground is the nav location's height clamped to at least 0. For example, with location y
		/// = -1 and position y = 0.00005, tar is 0 and 0.00005 is not above 0.0001, so the entity
		/// counts as grounded.
		/// </summary>
		public bool onAir
		{
			get
			{
				float tar = Mathf.Max( 0, _location.pos.y );
				return _position.y > tar + EPSILON;
			}
		}

		public override string ToString() {
			return "(punch handler [" + _uuid.ToString() + "])";
		}

		/// <summary>
		/// `_vh` keeps only the horizontal part of the hit velocity. `_vhlen` is later compared
		/// with EPSILON to decide whether move_h runs at all.
		/// </summary>
		public HitHandler_Punch( HitInfo info ) {
			_uuid        = count++;
			_info        = info;
			_collideBuff = info.collideBuffId;
			_velocity    = info.velocity;
			_vh          = new Vector3( _velocity.x, 0, _velocity.z );
			var v2  = _velocity.ToVec2();
			_vhlen       = v2.magnitude;
			_gravity     = info.power.gravity;
			deadly       = info.deadly;

			_tasks = new TaskSequence<context>();
		}

		void mark_dead() {
			_self.mode = ActionMode.Dead;
		}

		/// <summary>
		/// Returns true only for a deadly hit, which also marks the entity dead.
		/// </summary>
		public bool Block( HitInfo info ) {
			if ( deadly ) {
				mark_dead();
				return true;
			}
			return false;
		}

		/// <summary>
		/// The nav lookup runs only when the hit has horizontal velocity. Otherwise the ground
		/// height is forced to 0, so onAir and move_v measure from y = 0. `_setMode` is a 50/50
		/// random pick.
		/// </summary>
		public IHitHandler SetSelf( IModelEntity self ) {
			_self              = self;
			_position          = _self.position;
			_startPos          = _self.position;
			_location.pos      = _self.position;
			_location.triangle = _self.triangle;
			_location.passable = true;

			IPhysicScene cache = _self.navScene;
			if ( cache != null && _velocity.ToVec2().sqrMagnitude > 0 ) {
				cache.GetLocationInfo( ref _location );
			} else {
				_location.pos.y = 0;
			}

			_dirMode = _info.GetDirMode();
			_setMode = _self.nextRandom < 0.5 ? 1 : 0;
			return this;
		}

		/// <summary>
		/// `_ignorehit` becomes true when this hit arrives less than `ignoreAnimInterval` after the
		/// previous handler started; punch_hitfly and punch_hitair then skip their hit animation.
		/// While in the air, the new trajectory starts from the previous handler's current
		/// position.
		/// </summary>
		public IHitHandler SetPrev( IHitHandler prev ) {
			var p = prev as HitHandler_Punch;
			if ( p != null ) {
				_stageVo = p._stageVo;

				var now   = _self.time.time;
				_ignorehit = now - p._startTime < _info.ignoreAnimInterval;
				_setMode   = p._setMode;
				_dirMode   = p._dirMode;

				if ( _stageVo.stage == hit_stage.Air ) {
					_position = p._position;
					_startPos = p._position;
					_location = p._location;
				}
			}
			return this;
		}

		public IHitHandler Start() {
			if ( deadly ) {
				mark_dead();
			}

			// The original mode is kept so Stop can restore it. Gravity is turned off because
			// move_v applies `_gravity` itself.
			_mode = (PhysicMode)_self.physicStatus;

			var stat = _self.physicStatus;
			stat.useGravity  = false;
			_self.physicStatus = stat;


			// A random delay inside the configured range. For example, x = 1, y = 2 and a random
			// value of 0.25 give 1.25, which punch_bounce and punch_lay add to the current time as
			// the lay dueTime.
			_delayBack = Mathf.Lerp( _info.power.delayBack.x, _info.power.delayBack.y, _self.nextRandom );

			var ctx = new context {
				now     = _self.time.time,
				handler = this
			};
			_startTime = ctx.now;

			new AnimatorSetJob().SetInt( _self, AnimatorType.DirMode, _dirMode );

			new AnimatorSetJob().SetInt( _self, AnimatorType.SetMode, _setMode );

			// AwayMode stays 0 only for a non-fly hit on a standing entity; fly hits and hits in
			// the air or lying down send 1.
			int disable = 0;
			if ( ( _info.source & HitSource.Fly ) != 0 ) {
				disable = 1;
				if ( _stageVo.stage != hit_stage.Air ) {
					start_idle_fly( ref ctx );
				} else {
					if ( _velocity.y > 0 ) {
						start_air_up( ref ctx );
					} else {
						start_air_down( ref ctx );
					}
				}

			} else {
				// Any stage value outside the three known ones throws.
				switch ( _stageVo.stage ) {
					case hit_stage.Stand :
						start_idle_hit( ref ctx );
						break;
					case hit_stage.Air :
						disable = 1;
						start_air_hit( ref ctx );
						break;
					case hit_stage.Lay :
						disable = 1;
						start_lay_hit( ref ctx );
						break;
					default:
						throw new System.ArgumentOutOfRangeException();
				}
			}

			new AnimatorSetJob().SetInt( _self, AnimatorType.AwayMode, disable );

			return this;
		}

		/// <summary>
		/// These sub-task instances are shared by all handlers. They have no fields: each reads and
		/// writes its handler through ctx.
		/// </summary>
		static punch_up          action_up   = new punch_up();
		static punch_roll        action_roll = new punch_roll();
		static punch_down        action_down = new punch_down();
		static punch_bounce      action_bounce     = new punch_bounce();
		static punch_lay  action_lay      = new punch_lay();
		static punch_end         action_end        = new punch_end();
		static punch_waitmoveh   wait_moveh   = new punch_waitmoveh();
		static punch_hitlay      hit_lay      = new punch_hitlay();
		static punch_hitfly      hit_fly      = new punch_hitfly();
		static punch_hitnormal   hit_nrm      = new punch_hitnormal();
		static punch_hitair      hit_air      = new punch_hitair();
		static punch_waitlay     wait_lay     = new punch_waitlay();

		/// <summary>
		/// The full fly chain from the ground: hit reaction, rise, roll, fall, bounce, lie down,
		/// stand up. Tasks whose condition is false at entry (for example punch_up with no upward
		/// speed) return false from MoveNext straight away.
		/// </summary>
		void start_idle_fly( ref context ctx ) {
			_tasks
				.Add( hit_fly )
				.Add( action_up )
				.Add( action_roll )
				.Add( action_down )
				.Add( action_bounce )
				.Add( action_lay )
				.Add( action_end )
				.Enter( ref ctx );
		}

		/// <summary>
		/// Already airborne, so the fly hit animation is skipped and the rise continues.
		/// </summary>
		void start_air_up( ref context ctx ) {
			_tasks
				.Add( action_up )
				.Add( action_roll )
				.Add( action_down )
				.Add( action_bounce )
				.Add( action_lay )
				.Add( action_end )
				.Enter( ref ctx );
		}

		void start_air_down( ref context ctx ) {
			_tasks
				.Add( action_down )
				.Add( action_bounce )
				.Add( action_lay )
				.Add( action_end )
				.Enter( ref ctx );
		}

		/// <summary>
		/// A standing normal hit: play the reaction, then wait while the horizontal slide lasts.
		/// </summary>
		void start_idle_hit( ref context ctx ) {
			_tasks
				.Add( hit_nrm )
				.Add( wait_moveh )
				.Enter( ref ctx );
		}

		void start_air_hit( ref context ctx ) {
			_tasks
				.Add( hit_air )
				.Add( action_down )
				.Add( action_bounce )
				.Add( action_lay )
				.Add( action_end )
				.Enter( ref ctx );
		}

		/// <summary>
		/// A hit on a lying entity stops any slide, plays the lay hit, then waits out the lay
		/// dueTime before standing.
		/// </summary>
		void start_lay_hit( ref context ctx ) {
			_tasks
				.Add( hit_lay )
				.Add( wait_lay )
				.Add( action_end )
				.Enter( ref ctx );
		}

		/// <summary>
		/// Once the chain ends, `done` makes later calls return at once, and the stage resets to
		/// Stand so the next handler's SetPrev starts standing.
		/// </summary>
		public void Tick( double now ) {
			if ( done ) {
				return;
			}

			var ctx = new context {
				now     = now,
				handler = this
			};

			new AnimatorSetJob().SetInt( _self, AnimatorType.DirMode, _dirMode );

			if ( !_tasks.MoveNext( ref ctx ) ) {
				done       = true;
				_stageVo = new stage_vo {
					stage = hit_stage.Stand,
					dueTime = 0
				};
				new AnimatorSetJob().SetInt( _self, AnimatorType.Block, 0 );
				return;
			}

			// move_h must run first: it rebuilds the whole `_position` from `_startPos`, including
			// y, and move_v then overwrites y.
			move_h( now );
			move_v( now );
			_self.MoveTo( _position );
		}

		/// <summary>
		/// The null check lets Stop be called more than once.
		/// </summary>
		public void Stop() {
			if ( _self == null ) {
				return;
			}

			// 仅仅死亡后需要同步动画状态。
			if ( deadly ) {
				new AnimatorSetJob().SetBool( _self, AnimatorType.IsDead, true );
				mark_dead();
			}

			//状态回复。
			_self.physicStatus = (pure.physic.PhysicStatus)_mode;
			
			_self              = null;
		}

		/// <summary>
		/// Closed-form height from the elapsed time and the hit's starting vertical speed. For
		/// example, y0 = 0, v = 5, g = -10 and t = 0.5 give 2.5 - 1.25 = 1.25 with `_velocity.y` =
		/// 0, which ends punch_up. Height is clamped to the ground; velocity is not.
		/// </summary>
		void move_v( double now ) {
			var usedTime = (float)( now - _startTime );
			var v        = _info.velocity.y;
			_position.y = _startPos.y + v * usedTime +
			             _gravity * FloatMathExtensions.Sqr(usedTime) * 0.5f;
			_velocity.y = v + _gravity * usedTime;
			var ground  = Mathf.Max( _location.pos.y, 0.0f );
			if ( _position.y <= ground ) {
				_position.y = ground;
			}
		}

		/// <summary>
		/// Position is the start plus horizontal velocity times time, capped at `power.duration`.
		/// For example, vh = (4,0,0) and duration 0.5 slide at most 2 units. Zeroing `_vh` and
		/// `_vhlen` afterwards makes later ticks return early.
		/// </summary>
		void move_h( double now ) {
			if ( _vhlen <= EPSILON ) {
				return;
			}

			var usedTime = (float)( now - _startTime );
			bool stop    = false;
			if ( usedTime >= _info.power.duration ) {
				usedTime = _info.power.duration;
				stop     = true;
			}
			_position = _startPos + _vh * usedTime;
			if ( stop ) {
				_vh   = Vector3.zero;
				_vhlen = 0;
			}

			if ( _vhlen < EPSILON ) {
				return;
			}

			var cache = _self.navScene;
			if ( cache == null ) {
				return;
			}

			var layer = _location.layer;
			_location.pos = _position;
			cache.GetLocationInfo( ref _location );

			// Hitting impassable ground stops the slide. Only a move into a higher layer fires the
			// collide buff.
			if ( !_location.passable ) {
				if ( _location.layer > layer ) {
					trigger_collide_buff();
				}
				_vhlen = 0;
				_vh   = Vector3.zero;
			}
		}

		/// <summary>
		/// A value of -1 means there is no buff or it has already fired. The field is reset after
		/// the first run, so the buff fires at most once per handler. A target killed by the buff
		/// turns the handler deadly, which skips punch_end.
		/// </summary>
		void trigger_collide_buff() {
			if ( _collideBuff == -1 ) {
				return;
			}

			var attacker = _info.attacker;
			if ( attacker == null ) {
				return;
			}

			var entity = _self;
			if ( entity == null ) {
				return;
			}

			var ret = BridgeSkillUtils.ExcuteBuff( attacker.id, entity.id, _collideBuff, ai.firefx.BuffExecuteReason.CollideHit );
			if ( ret.isTargetDead ) {
				deadly = true;
			}

			_collideBuff = -1;
		}

		/// <summary>
		/// Lasts while vertical speed is positive, that is, up to the apex. With v = 5 and g = -10
		/// that takes 0.5 seconds.
		/// </summary>
		class punch_up : ISubTask<context> {
			static bool enabled(ref context ctx) {
				return ctx.handler._velocity.y > 0f;
			}

			public void Enter( ref context ctx ) {
				if ( enabled( ref ctx ) ) {
					var handler = ctx.handler;
					handler._animStart = ctx.now;
					handler._stageVo = new stage_vo {
						stage   = hit_stage.Air,
						dueTime = 0
					};
					new AnimatorSetJob().Trigger( handler._self, APunchUp );
				}
			}

			public bool MoveNext( ref context ctx ) {
				return enabled( ref ctx );
			}
		}

		/// <summary>
		/// Lasts until move_v clamps the entity onto the ground.
		/// </summary>
		class punch_down : ISubTask<context> {
			static bool enabled(ref context ctx) {
				return ctx.handler.onAir;
			}

			public void Enter( ref context ctx ) {
				if ( enabled( ref ctx ) ) {
					var handler = ctx.handler;
					handler._animStart = ctx.now;
					handler._stageVo = new stage_vo {
						stage = hit_stage.Air,
						dueTime = 0
					};
					new AnimatorSetJob().Trigger( handler._self, APunchDown );
				}
			}

			public bool MoveNext( ref context ctx ) {
				return enabled( ref ctx );
			}
		}

		/// <summary>
		/// Runs for the setting's roll time; it has no condition, so it always plays in its chains.
		/// </summary>
		class punch_roll : ISubTask<context> {
			public void Enter( ref context ctx ) {
				var handler = ctx.handler;
				handler._animStart = ctx.now;
				handler._stageVo   = new stage_vo {
					stage   = hit_stage.Air,
					dueTime = 0
				};
				new AnimatorSetJob().Trigger( handler._self, APunchRoll );
			}

			public bool MoveNext( ref context ctx ) {
				return ctx.now - ctx.handler._animStart < ctx.punch.GetRollTime();
			}
		}

		/// <summary>
		/// Enters the Lay stage here, so `breakable` can become true from the bounce on.
		/// </summary>
		class punch_bounce : ISubTask<context> {
			public void Enter( ref context ctx ) {
				var handler = ctx.handler;
				handler._animStart = ctx.now;
				handler._stageVo   = new stage_vo {
					stage   = hit_stage.Lay,
					dueTime = ctx.now + handler._delayBack
				};
				new AnimatorSetJob().Trigger( handler._self, APunchBounce );
			}

			public bool MoveNext( ref context ctx ) {
				return ctx.now - ctx.handler._animStart < ctx.punch.GetBounceTime();
			}
		}

		/// <summary>
		/// Restarts the lay dueTime from its own entry and stops any remaining slide. It ends at
		/// dueTime.
		/// </summary>
		class punch_lay : ISubTask<context> {
			public void Enter( ref context ctx ) {
				var handler = ctx.handler;
				handler._animStart = ctx.now;
				handler._stageVo   = new stage_vo {
					stage   = hit_stage.Lay,
					dueTime = ctx.now + handler._delayBack
				};
				new AnimatorSetJob().Trigger( handler._self, APunchLay );
				handler._vh   = Vector3.zero;
				handler._vhlen = 0;
			}

			public bool MoveNext( ref context ctx ) {
				var handler = ctx.handler;
				return handler._stageVo.stage == hit_stage.Lay && ctx.now < handler._stageVo.dueTime;
			}
		}

		/// <summary>
		/// Skipped when the hit is deadly, so a dead entity stays down. Otherwise it plays the
		/// stand-up for the setting's stand time.
		/// </summary>
		class punch_end : ISubTask<context> {
			static bool enabled(ref context ctx) {
				return !ctx.handler.deadly;
			}

			public void Enter( ref context ctx ) {
				if ( enabled( ref ctx ) ) {
					var handler = ctx.handler;
					handler._animStart = ctx.now;
					handler._stageVo   = new stage_vo {
						stage   = hit_stage.Stand,
						dueTime = 0
					};
					new AnimatorSetJob().Trigger( handler._self, APunchFin );
				}
			}

			public bool MoveNext( ref context ctx ) {
				if ( !enabled( ref ctx ) ) {
					return false;
				}
				var handler = ctx.handler;
				return ctx.now - handler._animStart < ctx.punch.GetStandTime();
			}
		}

		/// <summary>
		/// `dueTime` is set to a non-zero value only for the Lay stage; other stages store 0.
		/// </summary>
		struct stage_vo {
			public hit_stage stage;
			public double    dueTime;

			public stage_vo( hit_stage st, double due = 0 ) {
				stage   = st;
				dueTime = due;
			}
		}

		/// <summary>
		/// Ends as soon as move_h stops the slide (duration reached or impassable ground), or when
		/// the duration has elapsed.
		/// </summary>
		class punch_waitmoveh : ISubTask<context> {
			public void Enter( ref context ctx ) {
			}

			public bool MoveNext( ref context ctx ) {
				var handler = ctx.handler;
				return handler._vhlen > 0 && ctx.now - handler._startTime < handler._info.power.duration;
			}
		}

		/// <summary>
		/// Does not change the stage. The Lay stage and dueTime copied by SetPrev stay in force for
		/// punch_waitlay.
		/// </summary>
		class punch_hitlay : ISubTask<context> {
			public void Enter( ref context ctx ) {
				var handler = ctx.handler;
				handler._animStart = ctx.now;
				handler._vhlen       = 0;
				handler._vh         = Vector3.zero;
				new AnimatorSetJob().Trigger( handler._self, APunch );
				new AnimatorSetJob().SetInt( handler._self, APunchMode, 3 );
			}

			public bool MoveNext( ref context ctx ) {
				var  handler = ctx.handler;
				bool ret     = ctx.now - handler._animStart < ctx.punch.GetHitTime( PunchHit.Laydown );
				if ( !ret ) {
					new AnimatorSetJob().Trigger( handler._self, APunchLay );
				}
				return ret;
			}
		}

		/// <summary>
		/// punchMode 1 is the fly hit.
		/// </summary>
		class punch_hitfly : ISubTask<context> {
			static bool enable(ref context ctx) {
				return !ctx.handler._ignorehit;
			}

			public void Enter( ref context ctx ) {
				if ( enable( ref ctx ) ) {
					var handler = ctx.handler;
					handler._animStart = ctx.now;
					handler._stageVo   = new stage_vo {
						stage   = hit_stage.Air,
						dueTime = 0
					};
					new AnimatorSetJob().SetInt( handler._self, APunchMode, 1 );
					new AnimatorSetJob().SetInt( handler._self, AnimatorType.AwayMode, 1 );
					new AnimatorSetJob().Trigger( handler._self, APunch );
				}
			}

			public bool MoveNext( ref context ctx ) {
				var handler = ctx.handler;
				if ( handler._ignorehit ) {
					return false;
				}

				return enable( ref ctx ) && ctx.now - handler._animStart < ctx.punch.GetHitTime( PunchHit.Fly );
			}
		}

		/// <summary>
		/// Picks `_setMode` again on each standing hit, so repeated hits can alternate the
		/// animation set. punchMode 0 is the normal hit.
		/// </summary>
		class punch_hitnormal : ISubTask<context> {
			public void Enter( ref context ctx ) {
				var handler = ctx.handler;

				var self = handler._self;

				handler._setMode  = handler._self.nextRandom < 0.5 ? 1 : 0;
				handler._animStart = ctx.now;
				handler._stageVo   = new stage_vo {
					stage   = hit_stage.Stand,
					dueTime = 0
				};
				new AnimatorSetJob().SetInt( self, AnimatorType.SetMode, handler._setMode );
				new AnimatorSetJob().Trigger( self, APunch );
				new AnimatorSetJob().SetInt( self, APunchMode, 0 );
			}

			public bool MoveNext( ref context ctx ) {
				var  handler = ctx.handler;
				float t       = ctx.punch.GetHitTime( PunchHit.Normal );
				return ctx.now - handler._animStart < t;
			}
		}

		/// <summary>
		/// punchMode 2 is the air hit. It is skipped entirely when `_ignorehit` is set.
		/// </summary>
		class punch_hitair : ISubTask<context> {
			static bool enable(ref context ctx) {
				return !ctx.handler._ignorehit;
			}

			public void Enter( ref context ctx ) {
				if ( enable(ref ctx) ) {
					var handler = ctx.handler;
					handler._animStart = ctx.now;
					handler._stageVo   = new stage_vo {
						stage   = hit_stage.Air,
						dueTime = 0
					};
					new AnimatorSetJob().Trigger( handler._self, APunch );
					new AnimatorSetJob().SetInt( handler._self, APunchMode, 2 );
				}
			}

			public bool MoveNext( ref context ctx ) {
				var handler = ctx.handler;
				return enable( ref ctx ) && ctx.now - handler._animStart < ctx.punch.GetHitTime( PunchHit.Air );
			}
		}

		/// <summary>
		/// Relies on the dueTime inherited from the previous handler; if that time has already
		/// passed, the wait ends on the first tick.
		/// </summary>
		class punch_waitlay : ISubTask<context> {
			public void Enter( ref context ctx ) {
				var handler = ctx.handler;
				new AnimatorSetJob().Trigger( handler._self, APunchLay );
			}

			public bool MoveNext( ref context ctx ) {
				var handler = ctx.handler;
				return handler._stageVo.stage == hit_stage.Lay && ctx.now < handler._stageVo.dueTime;
			}
		}
	}
}
