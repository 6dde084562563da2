/*
 * Drives one hit reaction on a model entity. The constructor stores the hit info, and SetSelf must
 * attach the entity before Start, because Start, Tick, Block and the animator helpers all read it.
 * Start computes a stun deadline, sets animator parameters and marks a deadly hit as dead. It then
 * either tweens the entity along the move path or moves it at once. Tick advances the tween, fires
 * the collision buff when movement ends and calls Stop after the deadline; Block pushes the
 * deadline later for follow-up hits.
 */
using System;
using game.ai.firefx;
using game.lua;
using pure.stateMachine;
using pure.utils.animation;
using pure.utils.tween;
using UnityEngine;

namespace game.ai.entity.handler {
    public class HitHandler_Baisc : IHitHandler {
        private HitInfo             _info;
        private IModelEntity        _self;
        private TweenStruct<Vector3> _tween;
        private bool                _started;
        private AnimMode            _animMode;
        private double              _duetime;
        private bool                _stoped;

        public bool deadly { get; private set; }
        public bool done   { get; private set; }

        public bool breakable { get; }
        public bool onAir     { get => false; }

        /// <summary>
        /// The collision buff applies only when a buff id other than -1 is set, an attacker exists,
        /// the hit is not already deadly and the source includes Move.
        /// </summary>
        private bool detectCollide => _info.collideBuffId != -1 && _info.attacker != null && !deadly && (_info.source & HitSource.Move) != 0;


        public HitHandler_Baisc(HitInfo info) {
            _info     = info;
            breakable = info.breakable;
            deadly    = info.deadly;
        }

        /// <summary>
        /// Returns true only when already deadly, without touching the deadline; otherwise it keeps
        /// the later deadline and switches to the dead animation if the new hit is deadly.
        /// </summary>
        public bool Block(HitInfo info) {
            if(deadly) return true;
            // Example: time 10, stun 0.5 and stunSpeed 2 give 11, so an existing deadline of 11.5
            // is kept.
            _duetime = Math.Max(_duetime, get_duetime(info));
            var tmpDeadly = deadly || info.deadly;
            if(deadly != tmpDeadly) {
                deadly = tmpDeadly;
                if(tmpDeadly) set_dead_animator();
            }
            return false;
        }

        public IHitHandler SetSelf(IModelEntity value) {
            _self = value;
            return this;
        }

        /// <summary>
        /// The previous handler is ignored.
        /// </summary>
        public IHitHandler SetPrev(IHitHandler prev) {
            return this;
        }

        /// <summary>
        /// A deadly hit gets the basic and dead parameters, a Rebound hit only the HitBack trigger,
        /// and any other hit the basic parameters plus TriggerHit.
        /// </summary>
        private void set_animator() {
            if(deadly) {
                set_basic_animator();
                set_dead_animator();
            }
            else {
                if((_info.source & HitSource.Rebound) != 0) {
                    set_rebound_animator();
                }
                else {
                    set_basic_animator();
                    set_hit_animator();
                }
            }
        }

        private void set_basic_animator() {
            var dir    = _info.GetDirMode();
            _ = new AnimatorSetJob().SetInt(_self, AnimatorType.DirMode, dir);
            var away   = (_info.source & HitSource.Fly) != 0 ? 1 : 0;
            // SetMode becomes 1 when nextRandom exceeds 0.5, otherwise 0.
            var setMod = _self.nextRandom > 0.5f ? 1 : 0;
            _ = new AnimatorSetJob()
                .SetInt(_self, AnimatorType.AwayMode, away)
                .SetInt(_self, AnimatorType.SetMode, setMod);
            // _animMode records which parameters were set to nonzero so clear_animator resets only
            // those.
            if(away != 0) _animMode |= AnimMode.Away;
            if(setMod != 0) _animMode |= AnimMode.Set;
            if(dir != 0) _animMode |= AnimMode.Dir;
        }

        /// <summary>
        /// Resets animator speed to 1 and Block to 0 before raising IsDead.
        /// </summary>
        private void set_dead_animator() {
            new AnimatorSpeedJob().Call(_self, 1.0f);
            _ = new AnimatorSetJob().SetInt(_self, AnimatorType.Block, 0)
                .SetBool(_self, AnimatorType.IsDead, true);
        }

        private void set_hit_animator() {
            _ = new AnimatorSetJob().Trigger(_self, AnimatorType.TriggerHit);
            _animMode |= AnimMode.Trigger;
        }

        private void set_rebound_animator() {
            _ = new AnimatorSetJob().Trigger(_self, AnimatorType.HitBack);
            _animMode |= AnimMode.Trigger;
        }

        public IHitHandler Start() {
            // Repeated calls return without recomputing the deadline or animating again.
            if(_started) return this;
            _started = true;
            _duetime = Math.Max(_duetime, get_duetime(_info));
            set_animator();
            mark_dead();
            if((_info.source & HitSource.Move) != 0) {
                // Durations up to 0.0001 count as instant: the entity jumps to moveEnd and the
                // collision buff fires immediately. A real tween instead sets IS_LOCK_BY_SKILL,
                // which clear_animator releases.
                if(_info.moveDuration > 0.0001f) {
                    _tween = new TweenStruct<Vector3>()
                        .SetStartValue(_info.moveBegin)
                        .SetEndValue(_info.moveEnd)
                        .SetDuration(_info.moveDuration)
                        .SetEaseType(_info.moveEase)
                        .Play(_self.time.time);
                    _self.runtimeController.GetParam().SetBool(game.ai.machine.AIMachineParameter.IS_LOCK_BY_SKILL, true);
                } else {
                    _self.MoveTo(_info.moveEnd);
                    trigger_collidebuff();
                }
            }
            return this;
        }

        public void Tick(double now) {
            // Each tick moves the entity to the tween value. Once the tween reports STOPPED, it is
            // disposed and the collision buff is checked once.
            if(_tween != null) {
                var val = _tween.Update(now);
                _self.MoveTo(val);
                if(_tween.state == TweenState.STOPPED) {
                    dispose_tween();
                    trigger_collidebuff();
                }
            }
            // The comparison is strict, so Stop runs on the first tick after the deadline.
            if(now > _duetime) {
                Stop();
            }
        }

        public void Stop() {
            // The _stoped flag makes Stop run its cleanup once, however often it is called.
            if(!_stoped) {
                _stoped = true;
                dispose_tween();
                clear_animator();
                done = true;
            }
        }

        private void dispose_tween() {
            if(_tween != null) {
                _tween.Reset();
                _tween = null;
            }
        }
        
        private void trigger_collidebuff() {
            // On top of detectCollide, the hit must also hit a wall, have a positive
            // colliderLayerOffset and have an entity attached.
            if(detectCollide && _info.collideWall&&_info.colliderLayerOffset>0 && _info.attacker != null&&_self!=null) {
                var outCome = BridgeSkillUtils.ExcuteBuff(_info.attacker.id, _self.id, _info.collideBuffId, BuffExecuteReason.CollideHit);
                // If the buff kills the target, AwayMode is zeroed and the dead animation plays.
                // Because deadly is now true, clear_animator later skips its parameter resets.
                if(outCome.isTargetDead) {
                    deadly = true;
                    _ = new AnimatorSetJob().SetInt(_self,AnimatorType.AwayMode,0);
                    set_dead_animator();
                }
            }
        }

        private void clear_animator() {
            _self.runtimeController.GetParam().SetBool(game.ai.machine.AIMachineParameter.IS_LOCK_BY_SKILL, false);
            // A dead entity keeps its animator parameters so the death animation is not undone.
            if(!deadly) {
                if((_animMode & AnimMode.Away) != 0) _ = new AnimatorSetJob().SetInt(_self, AnimatorType.AwayMode, 0);
                if((_animMode & AnimMode.Dir) != 0) _ = new AnimatorSetJob().SetInt(_self, AnimatorType.DirMode, 0);
                if((_animMode & AnimMode.Set) != 0) _ = new AnimatorSetJob().SetInt(_self, AnimatorType.SetMode, 0);
                if((_animMode & AnimMode.Trigger) != 0) _ = new AnimatorSetJob().SetInt(_self, AnimatorType.Block, 0);
            }
        }

        private void mark_dead() {
            if(deadly) {
                _self.mode = game.mono.data.ActionMode.Dead;
            }
        }

        /// <summary>
        /// Fly hits use stunFly, others use stun, scaled by stunSpeed and added to the entity's
        /// current time. Example: stun 0.4, stunSpeed 1.5, time 20 gives 20.6.
        /// </summary>
        private double get_duetime(HitInfo info) {
            var stun = (info.source & HitSource.Fly) == 0 ? info.stun : info.stunFly;
            stun *= info.stunSpeed;
            return _self.time.time + stun;
        }

        /// <summary>
        /// The values are distinct bits, so they combine; Dir plus Trigger gives 9.
        /// </summary>
        [Flags]
        private enum AnimMode {
            Dir     = 1,
            Away    = 2,
            Set     = 4,
            Trigger = 8,
        }
    }
}
