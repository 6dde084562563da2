/*
 * Makes an entity patrol along an authored waypoint path, walking each lap with a MoveRunner_RVO
 * and starting a new lap when it arrives. Straight-line paths are used as given; other path types
 * are resampled into a Catmull-Rom curve. In one-way mode the entity is put back at the first
 * point before each lap. In any other mode the direction flips, so the entity goes back and forth.
 * With isOnce the runner finishes after the first lap.
 */
using System;
using game.ai.auxliliary;
using game.ai.entity;
using pure.ticker;
using UnityEngine;
using game.manager;
using game.mono.data;
using game.mono.mono;
using pure.physic;
using pure.utils.debug;
using pure.utils.mathTools;
using pure.utils.memory;
using pure.utils.tween;
using pure.utils.tween.calc;

namespace game.ai.runner;

public class PatrolRuner_Path3D : IRunner {
    public  bool                 isOnce;
    /// <summary>
    /// Direction used to read the next lap's waypoints; Exit resets it to true.
    /// </summary>
    public  bool                 forward = true;
    #region VAR

    private IModelEntity                                                     _entity;
    private ISpeedSource                                                     _speedSource;
    /// <summary>
    /// Reused for each curve resampling.
    /// </summary>
    private PathInterpolator _interpolator = new PathInterpolator();

    private PathWayPoint_Dll _data;
    private PatrolMode       _mode;
    private MoveRunner_RVO   _runner;

    #endregion
    public bool Done { get; private set; }

    #region POOL

    public static PatrolRuner_Path3D Get() => RunnerPool<PatrolRuner_Path3D>.Get();

    public void Set(IModelEntity entity, ISpeedSource speedSource) {
        _entity      = entity;
        _speedSource = speedSource;
    }

    public void Preset(PathWayPoint_Dll path, PatrolMode mode) {
        _data       = path;
        _mode       = mode;
    }

    #endregion

    public void Enter() {
        Done = false;
        change_direction();
    }


    private void change_direction() {
        if (_runner != null) {
            _runner.Exit();
            _runner = null;
        }

        var wps = _data.GetWaypoint3D(forward);
        // At least two points are required; fewer throws.
        if (wps.Length < 2) {
            throw new Exception("Patrol Path .length is < 2");
        }


        Vector3[] waypoints;
        if (_data.type == EasePathType.LINE) {
            waypoints = wps;
        } else {
            // Curves are sampled at t = i/100 for i from 0 to 99, so the last sample is at t =
            // 0.99 rather than at the path's end.
            waypoints                     = new Vector3[100];
            _interpolator.waypoints       = wps;
            _interpolator.pathType        = EasePathType.CATMULLROM;
            for (var i = 0; i < 100; ++i) {
                waypoints[i] = _interpolator.Interpolate(i / 100f);
            }
        }

        if (_mode == PatrolMode.PathOneWay) {
            // One-way mode moves the entity straight to the first point and leaves forward
            // unchanged, so every lap runs the same way.
            _entity.MoveTo(waypoints[0]);
        }
        else {
            // forward flips after the points are read, so this lap uses the old direction and the
            // next lap the reverse.
            forward = !forward;
        }

        _runner              = MoveRunner_RVO.Get();
        _runner.updateAnim = false;
        _runner.Set(_entity, _speedSource);
        _runner.Preset(waypoints, _entity.time.time);
        _runner.Enter();
    }

    public void Tick(double now) {
        if (_runner == null)
            return;
        _runner.Tick(now);
        if (_runner.Done) {
            if (isOnce) {
                RemoveRunner();
                Done = true;
            } else {
                // Without isOnce, change_direction exits the finished runner and starts the next
                // lap at once.
                change_direction();
            }
            
        }
    }

    private void RemoveRunner() {
        if (_runner != null) {
            _runner.Exit();
            _runner = null;
        }
    }

    public void Exit() {
        RemoveRunner();
        _entity = null;
        _data   = null;

        forward = true;
        isOnce  = false;
        RunnerPool<PatrolRuner_Path3D>.Release(this);
    }


    public void Pause() {
        _runner?.Pause();
    }

    public void Resume() {
        _runner?.Resume();
    }
}
