/*
 * Makes an entity patrol by picking random destinations, either inside an event area or within a
 * circle around a center. It finds a nav path to each destination and walks it with a
 * MoveRunner_RVO. The path search runs as an iterator that Tick advances one step per call, and
 * nothing else happens while it is pending. After each arrival a new search starts, unless isOnce
 * is set, in which case the runner finishes. Tick also restarts the search when the entity stands
 * still too long; Set and one Preset overload must come before Enter.
 */
using System;
using game.ai.auxliliary;
using game.ai.entity;
using game.physic;
using game.scene;
using pure.physic;
using pure.ticker;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using game.manager;
using game.mono.area;
using game.mono.data;
using pure.utils.animation;
using pure.utils.memory;

namespace game.ai.runner;

public class PatrolRuner_Area : IRunner {
    public bool isOnce;
    #region VAR

    private IModelEntity _entity;
    private ISpeedSource _speedSource;

    private IList<game.mono.mono.NavSwitcher_Dll> _excludes;
    private PatrolMode             _mode;
    private EventArea_Dll          _data;
    private float                  _patrolRadius;
    private Vector3                _center;
    private MoveRunner_RVO         _runner;

    /// <summary>
    /// Time of the last frame with movement. Together with _find_time it limits how often a still
    /// entity searches again.
    /// </summary>
    private double _block_time;
    private double _find_time;
    #endregion
    /// <summary>
    /// Pending path search iterator, or null when none is running.
    /// </summary>
    private IEnumerator _finding;
    public bool Done { get; private set; }


    #region POOL

    public static PatrolRuner_Area Get() => RunnerPool<PatrolRuner_Area>.Get();

    public void Pause() {
        _runner?.Pause();
    }

    public void Resume() {
        _runner?.Resume();
    }

    #endregion


    public PatrolRuner_Area Set(IModelEntity entity, ISpeedSource speedSource) {
        _entity      = entity;
        _speedSource = speedSource;

        return this;
    }

    public PatrolRuner_Area Preset(EventArea_Dll path) {
        _data       = path;
        _mode       = PatrolMode.EventArea;

        return this;
    }

    public PatrolRuner_Area Preset(float radius,  Vector3 center) {
        _mode       = PatrolMode.Round;
        _patrolRadius = radius;
        _center       = center;

        return this;
    }

    public PatrolRuner_Area SetExclude(IList<game.mono.mono.NavSwitcher_Dll> excludes) {
        _excludes = excludes;
        return this;
    }

    public void Enter() {
        Done      = false;
        _finding  = change_path(SystemTime.GetTime());
    }

    private bool check_block(double now) {
        var vel = _entity.velocity;
        var delta = SystemTime.GetDelta();
        var move = vel * delta;
        // Movement above 0.01 units this frame (0.0001 squared) resets the still timer.
        if (move.sqrMagnitude > 0.0001f) {
            _block_time = now;
            set_running_animator(true);
            return false;
        } else {
            // The running animation stays on for 0.3 s after the entity stops, which hides short
            // pauses.
            set_running_animator(now - _block_time < 0.3f);
        }
            

        // A new search starts only after more than one second without movement and more than one
        // second since the last search. While the entity stays still, this also retries after a
        // failed search, since no runner exists then.
        return now - _block_time > 1d && now - _find_time > 1d;
    }

    private void set_running_animator(bool val) {
        if (_entity != null) {
            var job = new AnimatorSetJob();
            job.SetBool(_entity, AnimatorType.IsRunning, val);
        }
    }

    private IEnumerator change_path(double now) {
        _find_time = now;
        // The old runner is removed before searching, so the entity isn't driven along an outdated
        // path.
        remove_runner();
        var sc = _entity.navScene;
        if (sc == null) {
            // The iterator body runs lazily, so this exception comes out of the first MoveNext in
            // Tick, not out of Enter.
            throw new Exception("nav scene not found");
        }

        using var path = new AsyncPath();
        var handler = path.finder.SetExcluds(_excludes).Find(_entity, get_random_destiny(sc));
        // Yields once per Tick until the async search finishes.
        while (!handler.isDone)
            yield return null;

        if (handler.error) {
            handler.Log();
            // On error no runner is made. Tick then clears _finding and relies on check_block to
            // start another search.
            yield break;
        }
        // Only the first element of the found path is walked.
        var wps = handler.path[0].GetWaypoints();
        _runner = MoveRunner_RVO.Get();
        // check_block drives the running animation here, so the move runner's own animation
        // updates are turned off.
        _runner.updateAnim = false;
        _runner.blockAtEnd = false;
        _runner.Set(_entity, _speedSource);
        _runner.Preset(wps, _entity.time.time);
        _runner.Enter();

        _finding = null;
    }

    public void Tick(double now) {
        // The search advances one step per Tick. When it ends, _finding is cleared and the
        // movement logic below runs in the same Tick.
        if (_finding != null && !_finding.MoveNext()) {
            _finding = null;
        }
        if (_finding != null)
            return;
        
        if (check_block(now)) { // check for block, if always change current path.
            _finding =  change_path(now);
            return;
        }
        if (_runner == null)
            return;
        _runner.Tick(now);
        if (_runner.Done) {
            if (isOnce) {
                remove_runner();
                Done = true;
            } else {
                _finding = change_path(now);
            }
        }
    }

    private void remove_runner() {
        if (_runner != null) {
            _runner.Exit();
            _runner = null;
        }
    }

    public void Exit() {
        remove_runner();
        _entity       = null;
        _data         = null;
        _excludes     = null;
        isOnce        = false;
        RunnerPool<PatrolRuner_Area>.Release(this);
    }


    private Vector3 get_random_destiny(IPhysicScene sc) {
        if (_mode == PatrolMode.EventArea) {
            return _data.GetRandomPosition(_entity.randomSeed);
        }
        
        // Round mode uses two random draws: angle = 2π·r1 and distance = radius·r2. For example,
        // radius 10 with draws 0.25 and 0.5 gives angle π/2, direction about (0,0,1) and offset
        // (0,0,5) from the center, which is then projected onto the scene surface.
        var angle = Mathf.PI * _entity.nextRandom * 2f;
        var pos  = new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle));
        pos = pos.normalized * (_patrolRadius * _entity.nextRandom);
        pos +=  _center;
        pos =  sc.GetSurface(pos);
        return  pos;
    }
}
