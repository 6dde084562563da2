/*
 * Drives an entity along a waypoint path by feeding the RVO avoidance fields instead of setting
 * its position. Each Calc moves the current segment forward as far as this frame's travel allows.
 * It then aims preferVelocity at that segment and leaves the actual motion to the avoidance step.
 * Enter adds UseRvo to the entity's physic status and keeps the previous status, which Exit
 * restores before returning the instance to the pool. Pause and Resume only toggle useRvo, so the
 * path state is kept while paused.
 */
using pure;
using pure.physic;
using pure.utils.mathTools;
using UnityEngine;
using pure.ticker;
using pure.utils.debug;
using game.ai.entity;
using game.mono.data;
using pure.utils.memory;

namespace game.ai.runner;

public class MoveRunner_RVO : MoveRunner_Path {
    /// <summary>
    /// Position at the previous Calc. The distance from it to the current position is added to
    /// totalPass, so progress counts real movement rather than planned movement.
    /// </summary>
    private Vector3     _prev;
    /// <summary>
    /// Physic status from before Enter; clear_rvo puts it back.
    /// </summary>
    private PhysicStatus _rvocache;

    protected override bool moveToDestinty => false;

    #region POOL

    public static MoveRunner_RVO Get() => RunnerPool<MoveRunner_RVO>.Get();
    public override void Enter() {
        base.Enter();

        _rvocache             = entity.physicStatus;
        entity.physicStatus   = (PhysicStatus)((PhysicMode)_rvocache | PhysicMode.UseRvo);
        _prev                 = entity.localPosition;;
        entity.preferVelocity = Vector3.zero;
        entity.velocity       = Vector3.zero;
    }

    private bool is_bypassable(int index) {
        // With blockAtEnd set, the last path point can't be passed early by the totalPass rule in
        // Calc. It must be reached by distance or by the direction test.
        return !blockAtEnd || index != path.Length - 1;
    }

    protected override void Calc(double timepass) {
        var speed     = speedSource != null ? speedSource.Calculate() : entity.speed;
        var delta     = (float)timepass;
        var moveDst   = speed * delta;
        var now       = entity.localPosition;
        var lastpass  = totalPass;
        totalPass     = lastpass + (now - _prev).magnitude;
        var lastPoint = now;
        // try to run all segments in a frame.
        var pathDst   = (destiny - start).ToVec2();
        var pathDir   = pathDst.normalized;
        while (moveDst > 0f) {
            var mdst = destiny - lastPoint;
            var vecLen = mdst.magnitude;
            var step   = moveDst >= vecLen;
            // A segment also counts as done once the distance actually travelled exceeds its
            // length plus the entity radius. This covers an entity pushed past the point without
            // touching it.
            if (!step && is_bypassable(currIndex - 1) && totalPass >= segmentLength + entity.radius) {
                step = true;
            }

            if (!step) {
                // if not enough run one segment, test direction
                var mvec = (destiny - lastPoint).ToVec2();
                var mdir = mvec.normalized;
                var mdot = VectorMath.Dot(pathDir, mdir);
                // Stay on the current segment only while the remaining vector still points along
                // the segment and is at least 0.1 long. For example, with segment direction (1,0)
                // and remaining direction (-1,0) the dot is -1, so the point was overshot and is
                // stepped past.
                if (!(mdot < 0f) && !(mvec.magnitude < 0.1f)) {
                    break;  // direction not change run rest
                } else {
                    step = true;
                }
            }

            if (!step)
                break; // has reach destiny

            if (reachEnd) { // teleport to finish
                Arrive();
                return;
            }

            lastPoint =  destiny;
            TurnPoint();
            pathDst   = (destiny - start).ToVec2();
            pathDir   = pathDst.normalized;
            // vecLen is the distance to the point just passed, so leftover travel carries into the
            // next segment in the same frame.
            moveDst -= vecLen;
        }

        // Within 3 units of the segment the target is its end point. Farther off, the target is
        // the nearest point on the segment, which pulls a displaced entity back onto the path
        // first.
        var finalPoint = VectorMath.DistanceToSegment(now, start, destiny) < 3f ? destiny: VectorMath.NearestToSegment(now, start, destiny);
        var vec        = finalPoint - now;
        // preferVelocity is the offset scaled by 1000, and maxSpeed is set separately to the
        // current speed.
        entity.preferVelocity = vec * 1000f;
        entity.maxSpeed       = speed;
        var prefer = vec.ToVec2().normalized;
        update_orient(prefer, delta);

        _prev = now;
    }

    private void update_orient(Vector2 prefer, float delta) {
        if (entity is not IRotatable rotatable)
            return;

        // Orientation follows the actual velocity only when it agrees with the preferred direction
        // (dot at least 0.7, under about 45 degrees apart). The entity must also move at least
        // 0.01 this frame; otherwise orientation is left as is.
        if (Vector2.Dot(prefer, entity.velocity.ToVec2().normalized) < 0.7f)
            return;

        var vel = entity.velocity;
        if (vel.magnitude * delta < 0.01)
            return;

        var navScene = entity.navScene;

        // On a dynamic nav scene the velocity is local, so it is turned into world space before
        // the angle is taken.
        if (navScene is { dynamic: true })
            vel = navScene.localToWorld.MultiplyVector(vel);

        var dir   = vel.ToVec2();
        var ori   = VectorMath.CalcOrientV2(dir.normalized);
        // Each call closes 20% of the angular gap, so turning is smoothed over several frames.
        rotatable.orientation = Mathf.LerpAngle(rotatable.orientation, ori, 0.2f);
    }
    public override void Pause() {
        base.Pause();
        var status = entity.physicStatus;
        status.useRvo = false;
        entity.physicStatus = status;
    }

    public override void Resume() {
        base.Resume();
        var status = entity.physicStatus;
        status.useRvo = true;
        entity.physicStatus = status;
    }

    private void clear_rvo() {
        if (entity == null)
            return;
        entity.physicStatus   = _rvocache;
        entity.preferVelocity = Vector3.zero;
        entity.velocity       = Vector3.zero;
        entity.maxSpeed       = 0f;
    }

    public override void Exit() {
        // Status is restored before base.Exit and the pool release, while entity is still set.
        clear_rvo();
        blockAtEnd = false;
        base.Exit();
        RunnerPool<MoveRunner_RVO>.Release(this);
    }
    #endregion
}
