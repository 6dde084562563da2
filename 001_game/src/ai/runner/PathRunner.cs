/*
 * Runs a list of NavCppPath elements in order, with one child runner at a time. An element whose
 * jumpId isn't -1 is played by a TweenJumpRunner. Any other element has its waypoints walked by a
 * move runner that the subclass supplies through GetRunner. Tick forwards to the child; once the
 * child reports Done, Tick exits it and starts the next element in the same tick, and after the
 * last element the status becomes COMPLETE. The two pooled subclasses differ only in which move
 * runner they create and the blockAtEnd value they copy into it.
 */
using pure;
using pure.database.tree;
using pure.physic;
using pure.ticker;
using game.ai.entity;
using game.mono.data;
using UnityEngine;
using game.physic;


namespace game.ai.runner;

/// <summary>
/// path pather will try to walk to first point of each path element. 
/// Or will jump to destiny point  by tween system if need.
///  always start from currently position to patherPoint[0]
/// </summary>
public abstract class PathRunner<T>: IRunner where T:MoveRunner_Path, new() {
    private IMovable             _entity;
    private ISpeedSource         _source;
    private CompStatus           _status;
    private IRunner              _runner;
    /// <summary>
    /// Index of the next element to start; only Exit resets it to 0.
    /// </summary>
    private int                  _currentIndex;
    private NavCppPath[]         _path;
    
    public bool Done => _status == CompStatus.COMPLETE;

    public PathRunner<T> Set(IMovable entity, ISpeedSource source, NavCppPath[] path) {
        _entity = entity;
        _source = source;
        _path = path;
        return this;
    }
    public void Enter() {
        // A null or empty path, or a missing entity, completes at once without creating a child.
        if (_path is null || _path.Length == 0 || _entity is null) {
            _status = CompStatus.COMPLETE;
            return;
        }
        _status = CompStatus.RUNING;
        // -1 is passed as the time for the first element because no tick time is known yet.
        process_next(-1d);
    }

    public void Tick(double now) {
        if (_status == CompStatus.RUNING) {
            _runner.Tick(now);
            if (_runner.Done) {
                process_next(now);
            }
        }
    }

    private void process_next(double now) {
        // The previous child is exited before the next one is made, so at most one child is alive.
        clear_runner();

        if (_currentIndex < _path.Length) {
            var wp = _path[_currentIndex++];
            if (wp.jumpId != -1) {
                _runner = TweenJumpRunner.Get();
                (_runner as TweenJumpRunner)!.Set(_entity, wp);
                _runner.Enter();
            } else {
                var runner = GetRunner();
                runner.Set(_entity, _source);
                runner.Preset(wp.GetWaypoints(), now);
                runner.updateAnim = false;
                runner.Enter();
                _runner = runner;
            }
            // The new child is ticked right away, so it makes progress in the frame the previous
            // one finished.
            _runner?.Tick(now);
        } else {
            _status = CompStatus.COMPLETE;
        }
    }

    protected abstract T GetRunner();

    private void clear_runner() {
        if (_runner != null) {
            _runner.Exit();
            _runner = null;
        }
    }

    public virtual void Exit() {
        clear_runner();
        _currentIndex = 0;
        // Clearing the index and path lets the pooled instance start fresh after the next Set.
        _path = null;
        _status = CompStatus.COMPLETE;
    }

    public void Pause() {
        _runner?.Pause();
    }

    public void Resume() {
        _runner?.Resume();
    }
}

public class PathRunner_Normal : PathRunner<MoveRunner_Path3D> {

    private bool _blockAtEnd;

    #region POOL

    public static PathRunner_Normal Get() => RunnerPool<PathRunner_Normal>.Get();

    protected override MoveRunner_Path3D GetRunner() {
        var ret = MoveRunner_Path3D.Get();
        // Each child copies the flag when it is created, so changing it later doesn't affect a
        // running child.
        ret.blockAtEnd = _blockAtEnd;
        return ret;
    }

    public override void Exit() {
        _blockAtEnd = false;
        base.Exit();
        RunnerPool<PathRunner_Normal>.Release(this);
    }

    #endregion
}

public class PathRunner_RVO : PathRunner<MoveRunner_RVO> {
    
    public bool blockAtEnd;
    #region POOL

    public static PathRunner_RVO Get() => RunnerPool<PathRunner_RVO>.Get();

    protected override MoveRunner_RVO GetRunner() {
        var ret = MoveRunner_RVO.Get();
        ret.blockAtEnd = blockAtEnd;
        return ret;
    }

    public override void Exit() {
        // blockAtEnd is reset before release, so a pooled instance starts with it off.
        blockAtEnd = false;
        base.Exit();
        RunnerPool<PathRunner_RVO>.Release(this);
    }

    #endregion
}
