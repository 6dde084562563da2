/*
 * Moves an entity toward a destination that a callback supplies each update, stepping it through
 * the nav scene's TryPush rather than RVO avoidance. It then separates the entity from overlapping
 * entities found by the scene's AOI area query. Travel time is measured between successive Update
 * calls, so the first update and the one after a Pause add no movement. Animator and orientation
 * updates are optional and set through the fluent setters. SetEntity and the callback must be set
 * before Enter and Update; Exit turns RVO off, zeros the entity's velocities and resets all state
 * for reuse.
 */
using System;
using game.ai.auxliliary;
using game.ai.entity;
using game.cam;
using game.manager;
using game.mono.data;
using game.scene;
using pure;
using pure.database.tree;
using pure.physic;
using pure.utils.animation;
using pure.utils.debug;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;
using game.physic;

namespace game.ai.runner;

public class PushMoveRunner {
    /// <summary>
    /// -1 means there is no previous update time; the next Update records the time and moves
    /// nothing.
    /// </summary>
    private double       _advanceTime = -1;
    private double       _prevMoveTime;

    /// <summary>
    /// Set by the first update with a nonzero direction and left on until clear runs.
    /// </summary>
    private bool         _runingMode = false;
    /// <summary>
    /// Speed comes from this source. update_speed overwrites its origin with the entity's speed on
    /// each Update, so the speed given to SetEntity lasts only until the first Update.
    /// </summary>
    private SpeedSource  _source = new ();
    private IModelEntity _entity;

    public delegate bool GetDestinyCallBack(IModelEntity entity, out Vector3 dst);

    private GetDestinyCallBack _getDestinyCallBack;
    private bool               _updateAnim;
    private bool               _updateOrient = true;

    public PushMoveRunner SetUpdateAnimator(bool val) {
        _updateAnim = val;
        return this;
    }

    public PushMoveRunner SetUpdateOrient(bool val) {
        _updateOrient = val;
        return this;
    }

    public PushMoveRunner SetGetDestinyCallBack(GetDestinyCallBack call) {
        _getDestinyCallBack = call;
        return this;
    }

    public PushMoveRunner SetEntity(IModelEntity val, float speed) {
        _entity = val;
        _source.entity = val; 
        _source.origin = speed;
        return this;
    }

    private void update_speed() {
        if (_entity != null) {
            _source.origin = _entity.speed;
            
        }
    }
    
    

    public void Enter() {
        clear();
        
        if (_updateAnim) {
            var job = new AnimatorSetJob();
            job.SetInt(_entity, AnimatorType.Block, 0);
        }

        _prevMoveTime     = _entity.time.time;
        set_animator_status(true);
        var status = _entity.physicStatus;
        // RVO is turned off for this runner; movement comes from TryPush instead.
        status.useRvo  = false;
        _entity.physicStatus = status;
    }

    public void Update(double now) {
        update_speed();
        if (_getDestinyCallBack == null) {
            GlobalLogger.Error($"{this} has not GetDestinyCallback");
            return;
        }

        // When the callback returns false, this update does nothing and _advanceTime stays put.
        // The skipped time is then counted in the next step.
        if (_getDestinyCallBack.Invoke(_entity, out var dst)) {
            var dir = dst - _entity.position;

            // The first update after Enter or Pause only stores the time, so its delta is 0.
            if (_advanceTime.Equals(-1d)) 
                _advanceTime = now;
            
            if (!_runingMode && dir != Vector3.zero) {
                _runingMode = true;
                _prevMoveTime = now;
                set_animator_status(true);
            }

            if (_runingMode) {
                do_move(now, dir);
            }
        }
    }

    

    public void Pause() {
        // Clearing the time keeps the paused span from turning into a jump after resuming.
        _advanceTime = -1;
        if (_entity != null) {
            _entity.velocity = Vector3.zero;
            _entity.preferVelocity = Vector3.zero;
        }
    }


    private void do_move(double now, Vector3 dir) {
        var delta = now - _advanceTime;
        _advanceTime           = now;

        advance(dir, delta, now);
    }

    private void  advance(Vector3 dir, double delta, double now) {
        
        var sc = _entity.navScene;
        if (sc ==null)
            return;
        if (_entity.mode == ActionMode.Dead)
            return;
            
        // Nothing moves while the scene is in any special mode.
        if (SceneManager.specialMode != (SceneSpecialMode)0)
            return;
        var speed = _source.Calculate();

        var pos      = Vector3.zero;
        var radius = _entity.radius;
        // A radius of 0.01 or less falls back to 0.3 for the push test.
        if (radius <= 0.01)
            radius = 0.3f;
        // Offsets of 0.5 or less are treated as arrived, and the step length is speed·delta; for
        // example, speed 4 over 0.05 s gives 0.2 units. The result is used only if it is a number
        // and differs from the current position.
        if (dir.magnitude > 0.5f && sc.TryPush(_entity.localPosition, dir.normalized, radius, (float)(speed * delta), out pos) && !pos.IsNaN() && pos != _entity.localPosition) {
            _prevMoveTime = now;
            pos           = calc_collide(pos);
            _entity.MoveTo(pos);

            if (_updateOrient) {
                var io  = _entity.io;
                var arg = new CameraCalcArgs() { camPos = io.cameraPosition, camRotate= io.cameraRotate, offset = dir};
                _entity.orientation = _entity.io.cameraOperator.CalcOrientation( _entity, arg);
            }
            
            set_animator_status(now - _prevMoveTime < 0.3);
        }
        else {
            // pos stays zero unless TryPush ran, so only a NaN from TryPush is logged.
            if (pos.IsNaN()) {
                GlobalLogger.Error($"adva errorat pos={_entity.position.ToStringF()} dir ={dir.ToStringF()}, sp ={speed*delta} dst={pos.ToStringF()}");
            }
            // The velocity inputs are cleared whenever no step is taken.
            _entity.preferVelocity = Vector3.zero;
            _entity.maxSpeed = 0;
            set_animator_status(now - _prevMoveTime < 0.3);
        }
    }


    /// <summary>
    /// Accepts only entities that can collide with this one. It rejects the entity itself, disposed
    /// or inactive ones, those with collision off, those on another nav layer, and those in
    /// InActivate, Dead or Execute mode.
    /// </summary>
    private struct aio_filter : IAOIPredicator<IModelEntity> {
        private IModelEntity _me;

        internal aio_filter(IModelEntity me) {
            _me    = me;
        }
        bool IAOIPredicator<IModelEntity>.Check(IModelEntity en) {
            if (en == _me)
                return false;
            
            if (en.isDisposed || !en.active || !en.physicStatus.useCollide)
                return false;
            if (en.navLayer != _me.navLayer)
                return false;
            if (en.mode == ActionMode.InActivate || en.mode == ActionMode.Dead || en.mode == ActionMode.Execute)
                return false;
            return true;
        }

        
        
    }

    private Vector3 calc_collide(Vector3 pos) {
        // When this entity has collision off, the pushed position is used unchanged.
        if (!_entity.physicStatus.useCollide)
            return pos;
        var aoi = SceneCenter.aoi;
        if (aoi == null)
            return pos;
        using var  cache = new RecycleListVO<IModelEntity>();
        var         list  = cache.list;
        // A 5 by 5 rectangle centered on the new position; its position field is a corner, hence
        // the 2.5 offset.
        var rec = new Rect { width = 5f, height = 5f, position = pos.ToVec2() - new Vector2(2.5f, 2.5f) };
        aoi.GetObjectInArea(in rec, list, new aio_filter(_entity));

        var badness = _entity.physic.collideLevel;
        for (int i = 0, imax = list.Count; i < imax; ++i) {
            var entity = list[i];
            var dir = (entity.localPosition - pos).ToVec2();
            var refRadius = entity.radius + _entity.radius;
            var  den        = dir.magnitude;
            // Only overlaps count, meaning centers no farther apart than the two radii added
            // together.
            if (den > refRadius)
                continue;
            // dir becomes the overlap vector. For example, radii 0.5 and 0.5 at distance 0.6 give
            // a vector 0.4 long pointing from this entity toward the other.
            dir  = dir.normalized * (refRadius - den);
            // The other entity's level is lowered by 5 and floored at 0 before the split. So
            // against an entity of the same raw level of 5 or more, this entity takes the smaller
            // share.
            var other       = entity.physic.collideLevel - 5f;
            if (other < 0)
                other = 0;
            float fBase, fOther;
            if (badness.Equals(other)) {
                fBase  = 0.5f;
                fOther = 0.5f;
            } else {
                var sum = badness + other;
                // For example, level 6 against an other level of 2 moves this entity 0.25 of the
                // overlap and the other 0.75.
                fBase  = other / sum;
                fOther = badness / sum;    
            }
            
            // This entity moves back along the overlap and the other is moved forward at once.
            // Later entries in the loop are tested against the adjusted pos.
            pos          -= (dir * (fBase)).ToVec3();
            entity.MoveTo(entity.localPosition + (dir * fOther).ToVec3());
        }
        return pos;
    }

    private void set_animator_status(bool val) {
        if (_updateAnim) {
            var job = new AnimatorSetJob();
            job.SetBool(_entity, AnimatorType.IsRunning, val);
        }
    }

    public void Exit() {
        // Exit can run without an entity, and the entity part is then skipped.
        if (_entity != null) {
            var status = _entity.physicStatus;
            status.useRvo  = false;
            _entity.physicStatus = status;
            _entity.velocity       = Vector3.zero;
            _entity.preferVelocity = Vector3.zero;
            _entity.maxSpeed       = 0;
            _entity                = null;
        }
        
        clear();
        _source.Reset();
        _getDestinyCallBack    = null;
        _updateAnim            = false;
    }

    private void clear() {
        _prevMoveTime = -1;
        _advanceTime  = -1;
        _runingMode   = false;
    }
}
