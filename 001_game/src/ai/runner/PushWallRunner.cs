/*
 * Moves an entity in a straight line from a start point to an end point over a set time, and
 * shoves other entities aside along the way like a moving wall. Callers configure it through the
 * Set methods, call Enter once, call Tick each frame until isDone is true, and then call Exit.
 * Enter clears the entity's own collision flag, clips the end point against the nav scene and
 * works out a constant velocity. Tick advances by scaled time, sweeps the path for entities, and
 * either stops at a blocker or pushes the pushable ones forward. Exit restores the saved physics
 * status and drops every reference.
 */
using System.Collections.Generic;
using game.ai.entity;
using game.mono.data;
using game.mono.range;
using pure.physic;
using pure.stateMachine;
using pure.utils.mathTools;
using pure.utils.memory;
using pure.utils.timeScale;
using UnityEngine;
using ActionMode = game.mono.data.ActionMode;

namespace game.ai.runner
{
    public class PushWallRunner
    {
        private IList<IModelEntity> _potentialTargets;
        private IModelEntity        _entity;
        private game.physic.IPhysicScene         _scene;
        private float       _duration;
        private TimeScaleType       _scaleType;
        private bool        _stopOnBlock;
        private Vector3     _start  , _end;
        private float       _distance;
        private Vector3     _velocity;
        private Vector3     _position;
        /// <summary>
        /// Both values are updated through ref by CalcTime; _pass is compared with _duration to end
        /// the run.
        /// </summary>
        private double      _pass , _prev;
        
        /// <summary>
        /// Physics status saved in Enter and restored in Exit.
        /// </summary>
        private PhysicStatus _cache;
        private float       _wallWidth;
        /// <summary>
        /// A target is pushed only when this value exceeds the target's weight plus its anti-hit
        /// value.
        /// </summary>
        private float       _pushPower;
        
        public bool isDone { get; private set; }
        
        public PushWallRunner SetTime(float length, TimeScaleType type)
        {
            _duration = length;
            _scaleType = type;
            return this;
        }
        public PushWallRunner SetEntity(IModelEntity val)
        {
            _entity = val;
            return this;
        }
        public PushWallRunner SetPosition(Vector3 start, Vector3 end)
        {
            _start = start;
            _end = end;
            return this;
        }
        public PushWallRunner SetPotentialTargets(IList<IModelEntity> value)
        {
            _potentialTargets = value;
            return this;
        }
        public PushWallRunner SetStopOnBlock(bool val)
        {
            _stopOnBlock = val;
            return this;
        }

        public PushWallRunner SetWallWidth(float val)
        {
            _wallWidth = val;
            return this;
        }
        public PushWallRunner SetPushPower(float val)
        {
            _pushPower = val;
            return this;
        }
        private const float EPSOLON = 0.000000001f;
        /// <summary>
        /// Requires SetEntity first, because _entity is read without a check. Velocity comes from
        /// the unclipped start-to-end length, so a wall that shortens the path does not lower the
        /// speed. For example, a 10-unit path over 2 s moves at 5 units/s; if a wall sits at 4
        /// units, the end is reached after 0.8 s and the entity then holds there until _pass
        /// reaches the full 2 s.
        /// </summary>
        public PushWallRunner Enter(double now)
        {
            _scene = _entity.navScene;
            _cache = _entity.physicStatus;
            var c = _cache;
            {
                // The runner moves the entity itself, so the entity's collision flag is cleared
                // for the run and put back by Exit.
                c.useCollide = false;
            }
            _entity.physicStatus = c;
            isDone = false;
            var velocity = 0f;
            if (_duration > EPSOLON)
            {
                velocity = (_end - _start).magnitude / _duration;
            }
            // 算走方向
            if (_scene != null)
            {
                // Clips the path using a ray half the wall width wide; _end takes the returned
                // point, and the hit flag is ignored here.
                _scene.Rayblock(_start, _end,_wallWidth * 0.5f, out var d, out var _);
                _end = d;
            }
            var dir = _end - _start;
            _distance = dir.magnitude;
            // A zero duration or a zero-length path places the entity at the end point at once and
            // finishes.
            if (_duration <= EPSOLON || _distance < EPSOLON)
            {
                move_to(_end);
                isDone = true;
            }
            else
            {
                _entity.MoveTo(_start);
                _position = _start;
                _pass = 0;
                _prev = now;
                // Dividing dir by _distance gives the unit direction, which is then scaled by the
                // speed.
                _velocity = dir * velocity / _distance;
            }
            return this;
        }

        private void move_to(Vector3 v)
        {
            _position = v;
            if (_scene != null && _scene.dynamic)
            {
                v = _scene.worldToLocal.MultiplyPoint(v);
            }
            _entity.MoveTo(v);
        }

        /// <summary>
        /// Turns now into a scaled delta and caps it at 0.1, so one long frame moves at most 0.1 s
        /// of travel; a 0.25 s hitch, for example, advances only 0.1 s.
        /// </summary>
        public void Tick(double now, TimeScale scale)
        {
            var dt = (float)scale.CalcTime(now, _scaleType, ref _prev, ref _pass);
            if (dt > 0.1)
            {
                dt = 0.1f;
            }
            if (dt < EPSOLON || isDone)
            {
                return;
            }
            // 移动
            var dst = _velocity * dt + _position;
            {
                // The clamp is measured from _start rather than from the current position, so the
                // entity never passes _distance along the path.
                var dir = dst - _start;
                if (dir.magnitude > _distance)
                {
                    dst = _start + _velocity.normalized * _distance;
                }
            }
            // 计算是否碰撞
            var block  = collide_test(_position, dst, out var target);
            if (block)
            {
                dst = target;
            }
            // 移动到目标，结束时一定位于终点
            {
                move_to(dst);    
            }
            // 到达终点 / 碰撞后不再继续
            if (block && _stopOnBlock)
            {
                isDone = true;
                return;
            }
            // 到时间了
            if (_pass >= _duration)
            {
                isDone = true;
            }
        }
        
        /// <summary>
        /// Sweeps from this tick's position to the next, extended forward by the mover's radius,
        /// and gathers the entities the sight query finds along it plus any potential targets lying
        /// on the segment. Entities are checked in list order, and the first blocker ends the test
        /// with dst set to from. Pushes are applied only after the whole list has been checked, so
        /// a blocker anywhere in the list cancels every push for that tick.
        /// </summary>
        private bool collide_test(Vector3 from, Vector3 to,out Vector3 dst)
        {
            using (var lists = new RecycleListVO<IModelEntity>())
            using (var junps = new RecycleListVO<IModelEntity>())
            {
                dst = to;
                var p2 = from.ToVec2();
                var p1 = to.ToVec2() - p2;
                
                // not move
                if (p1.magnitude < 0.00001f)
                {
                    dst = from;
                    return false;
                }
                p1 = p1.normalized;
                var dir = to - from;
                var dir_norm = dir.normalized;
                var list = lists.list;
                
                // Extends the probe by the mover's radius so that entities touching its front edge
                // are also caught.
                to += dir_norm * _entity.radius;
                
                SightData.GetEnityOnSegment(from, to,_wallWidth, list, SightWork.Hit);

                if (null != _potentialTargets)
                {
                    foreach (var en in _potentialTargets)
                    {
                        if (SightData.OnSegment(from, to, _wallWidth, en, SightWork.Hit))
                        {
                            list.Add(en);
                        }
                    }
                }

                var jump = junps.list;
                for (var i = 0; i < list.Count; i++)
                {
                    var item = list[i];
                    if (item == _entity)
                    {
                        continue;
                    }
                    var result = tryhit(item, _pushPower);
                    // Ignore 不要与之碰撞的对象
                    if (result == hit_result.Ignore)
                    {
                        continue;
                    }
                    // Block 遇到碰撞对象
                    if (result == hit_result.kBlock)
                    {
                        dst = from;
                        return true;
                    }
                    // Push 应当绕过去的对象
                    var pos = item.position.ToVec2();
                    var hit_dir = p1;
                    var lhs_dir = pos - p2;
                    // Only entities ahead of the mover on the ground plane (a non-negative dot
                    // product with the move direction) are pushed; entities behind it are skipped.
                    var pass = VectorMath.Dot(hit_dir, lhs_dir.normalized) >= 0;
                    if (pass)
                    {
                        jump.Add(item);
                    }
                }
                // 从源头开始，推开在推进路径的碰撞体
                foreach (var item in jump)
                {
                    // A pushed entity moves by the full step plus its own radius along the
                    // direction; for example, a 0.5 step with radius 0.3 shifts it 0.8.
                    var pos = item.position + dir + dir_norm * item.radius;
                    item.MoveTo(pos);
                }
                return false;
            }
            
        }
        
        enum hit_result
        {
            Ignore,
            kPush,
            kBlock,
        }

        /// <summary>
        /// Entities that are null, inactive, hidden, being disposed, dead, executing, inactivated
        /// or without data are ignored. Entities that cannot be pushed, or whose weight plus
        /// anti-hit is at least p, block the move; all others are pushed. For example, with weight
        /// 3 and anti-hit 2, a power of 5 is blocked and a power of 6 pushes.
        /// </summary>
        private static hit_result tryhit(IModelEntity en, float p)
        {
            if (en == null || !en.active || !en.visible || en.willDispose || en.isDisposed)
            {
                return hit_result.Ignore;
            }

            if (en.mode == ActionMode.Dead 
                || en.mode == ActionMode.Execute 
                || en.mode == ActionMode.InActivate)
            {
                return hit_result.Ignore;
            }

            var aux = en.data;
            if (aux == null)
            {
                return hit_result.Ignore;
            }

            if (!aux.canPush)
            {
                return hit_result.kBlock ;
            }
            if (en.physic.weight + en.antiHit.Get() >= p)
            {
                return hit_result.kBlock ;
            }
            return hit_result.kPush;
        }
        
        /// <summary>
        /// Restores the physics status only while an entity is still set, then clears all
        /// references, so Set and Enter must be called again before the runner is reused.
        /// </summary>
        public void Exit()
        {
            if (_entity != null)
            {
                _entity.physicStatus = _cache;
            }
            _cache = default;
            _entity = null;
            _scene = null;
            _potentialTargets = null;
        }
    }
}
