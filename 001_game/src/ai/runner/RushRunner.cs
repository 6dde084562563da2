/*
 * Dashes an entity from a start point to an end point over a set time. The dash can optionally
 * collide with other entities and can apply a buff when it ends against a wall. Callers configure
 * it through the Set methods, call Enter once, call Tick until isDone is true, and then call Exit.
 * Enter sets the entity's collision flag from the mode, clips the end point against the nav scene
 * and records whether a wall was hit. Tick advances by scaled time and, with UseCollide set, stops
 * short of the nearest entity in the path. Exit restores the saved physics status.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using game.ai.firefx;
using game.ai.entity;
using game.ai.machine;
using game.lua;
using game.mono.data;
using game.mono.range;
using game.physic;
using pure.physic;
using pure.stateMachine;
using pure.utils.animation;
using pure.utils.mathTools;
using pure.utils.memory;
using pure.utils.timeScale;
using UnityEngine;
using ActionMode = game.mono.data.ActionMode;

namespace game.ai.runner
{
    public class RushRunner
    {
        
        [Flags]
        public enum Mode
        {
            [Description("开启碰撞")]
            UseCollide = 1,
            [Description("碰撞后继续")]
            KeepAsCollide = 2
        }
        private IList<IModelEntity> _potentialTargets;
        private IModelEntity        _entity;
        private IPhysicScene        _scene;
        private float               _duration;
        private TimeScaleType       _scaleType;
        private Mode                _mode;
        private Vector3             _start, _end;
        /// <summary>
        /// A value of -1 means no buff; see SetBuff.
        /// </summary>
        private int                 _buffId;
        private bool                _hasBuff;
        /// <summary>
        /// Set by the scene ray test in Enter; together with _layoff it decides whether
        /// fire_collide applies the buff.
        /// </summary>
        private bool                _collide;
        /// <summary>
        /// Second output of Rayblock; it must be positive for the buff to fire.
        /// </summary>
        private int                 _layoff;
        private float               _distance;
        private Vector3             _velocity;
        private Vector3             _position;
        private double              _pass , _prev;
        
        private PhysicStatus        _cache;

        public bool isDone { get; private set; }
        
        public RushRunner SetTime(float length, TimeScaleType type)
        {
            _duration = length;
            _scaleType = type;
            return this;
        }
        public RushRunner SetCollide(Mode value)
        {
            _mode = value;
            return this;
        }
        /// <summary>
        /// Passing -1 disables the buff, and any other id enables it.
        /// </summary>
        public RushRunner SetBuff(int val)
        {
            this._buffId = val;
            _hasBuff = !(this._buffId == -1);
            return this;
        }
        public RushRunner SetEntity(IModelEntity val)
        {
            _entity = val;
            return this;
        }
        public RushRunner SetPosition(Vector3 start, Vector3 end)
        {
            _start = start;
            _end = end;
            return this;
        }
        public RushRunner SetPotentialTargets(IList<IModelEntity> value)
        {
            _potentialTargets = value;
            return this;
        } 
        private const float EPSOLON = 0.000000001f;

        /// <summary>
        /// Requires SetEntity first. As in a push run, velocity comes from the unclipped length, so
        /// a dash cut short by a wall reaches its end early and then holds there until the duration
        /// runs out.
        /// </summary>
        public RushRunner Enter(double now)
        {
            _scene = _entity.navScene;
            _cache = _entity.physicStatus;
            var c = _cache;
            {
                // The entity's own collision flag follows the UseCollide bit for the whole dash.
                c.useCollide = (_mode & Mode.UseCollide) != 0;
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
                // Casts a ray as wide as the entity's radius. The returned point replaces _end,
                // and the hit flag and _layoff both feed fire_collide.
                _collide = _scene.Rayblock(_start, _end,_entity.radius, out var d, out _layoff);
                _end = d;
            }
            var dir = _end - _start;
            _distance = dir.magnitude;
            // An instant dash also runs the wall-buff check at once.
            if (_duration <= EPSOLON || _distance < EPSOLON)
            {
                move_to(_end);
                fire_collide();
                isDone = true;
            }
            else
            {
                _entity.MoveTo(_start);
                _position = _start;
                _pass = 0;
                _prev = now;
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
        /// Applies the buff from the entity to itself, but only when a buff is set, the Enter ray
        /// hit something and _layoff is positive. If the result reports the target dead, the
        /// animator is switched to the dead state and the mode becomes Dead.
        /// </summary>
        private void fire_collide()
        {
            if (_hasBuff && _collide && _layoff > 0 && _entity != null)
            {
                var rt = BridgeSkillUtils.ExcuteBuff(_entity.id, _entity.id, _buffId,BuffExecuteReason.None);
                if (rt.isTargetDead)
                {
                    new AnimatorSetJob().SetInt(_entity, AnimatorType.Block, 0);
                    new AnimatorSetJob().SetBool(_entity, AnimatorType.IsDead, true);
                    _entity.mode=ActionMode.Dead;
                }
            }
        }

        public void Tick(double now, TimeScale scale)
        {
            // Uses the same delta rule as the push run, capped at 0.1 s per tick.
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
            // Set only when this tick's move had to be clamped to the path end.
            var step = false;
            {
                var dir = dst - _start;
                var  length = dir.magnitude;
                if (length > _distance)
                {
                    dst = _start + _velocity.normalized * _distance;
                    step = true;
                }
            }
            // 计算是否碰撞
            var target = dst;
            // The collision test runs only when UseCollide is set; otherwise target stays equal to
            // dst.
            var block = (_mode & Mode.UseCollide) != 0 && collide_test(_position, dst, out target);
            if (block)
            {
                dst = target;
            }
            // 移动到目标，结束时一定位于终点
            {
                move_to(dst);    
            }
            // 不需要在碰撞后继续
            if (block && (_mode & Mode.KeepAsCollide) == 0)
            {
                isDone = true;
                return;
            }
            // 到时间了
            if (_pass >= _duration)
            {
                // 撞墙时
                if (step)
                {
                    fire_collide();
                }
                isDone = true;
            }
        }
        
        /// <summary>
        /// Finds the nearest contact along the 2D segment from from to to. Candidates come from the
        /// sight query using the mover's radius plus 0.25, and every potential target is added as
        /// well without any segment check. Each valid entity ahead of the mover is tested as a
        /// circle of its own radius plus that padded radius. The entry point closest along the move
        /// direction is kept, and the step is then scaled by the fraction of the way to that point.
        /// </summary>
        private bool collide_test(Vector3 from, Vector3 to,out Vector3 dst)
        {
            using (var lists = new RecycleListVO<IModelEntity>())
            {
                dst = to;
                var p2 = from.ToVec2();
                var p1 = to.ToVec2() - p2;
                var length = p1.magnitude;
                // not move
                if (length < 0.00001f)
                {
                    dst = from;
                    return false;
                }
                p1 = p1.normalized;
                var list = lists.list;
                // The 0.25 padding widens both the query and the circle test.
                var r = _entity.radius + 0.25f;
                SightData.GetEnityOnSegment(from, to,r, list, SightWork.Hit);

                if (null != _potentialTargets)
                {
                    list.AddRange(_potentialTargets);
                }                
                var block = false;
                var out_point = Vector2.zero;
                var best = float.MaxValue;
                for (var i = 0; i < list.Count; i++)
                {
                    var item = list[i];
                    if (item == _entity || !is_valid(item))
                    {
                        continue;
                    }

                    var pos = item.position.ToVec2();
                    var target_dir = p1;
                    var hit_dir = pos - p2;
                    // Entities behind the mover are skipped, so an entity it has already passed
                    // never blocks it.
                    var the_item_is_before_me = VectorMath.Dot(target_dir, hit_dir.normalized) >= 0;
                    if (!the_item_is_before_me)
                    {
                        continue;
                    }
                    var dr = item.radius + r;
                    // A result of zero means the segment misses the padded circle.
                    var v = LineMath2F.LineCircleIntersect(p2, to.ToVec2(), pos,dr, out var out_p1, out var out_p2);
                    if (0 == v)
                    {
                        continue;
                    }
                    block = true;
                    // 计算碰撞点
                    {
                        {
                            hit_dir = p2 - pos;
                            var this_dir = hit_dir.normalized;
                            hit_dir = out_p1 - pos;
                            // Picks the intersection on the mover's side of the circle, the one
                            // whose direction from the centre agrees with the direction to the
                            // mover.
                            var point = VectorMath.Dot(this_dir, hit_dir.normalized) > 0 ? out_p1 : out_p2;
                            // The projection onto the move direction; the smallest value across
                            // all entities wins.
                            var along = VectorMath.Dot(point - p2, p1);
                            if (along < best)
                            {
                                best = along;
                                out_point = point;
                            }
                        }
                    }
                }

                if (block)
                {
                    
                    var all = out_point - p2;
                    // fraction is the distance to contact divided by the step length. A contact
                    // behind the start (an overlap) makes it negative so that dst backs away;
                    // otherwise it is capped at 1. For example, with a step of 2, a contact 0.5
                    // ahead gives 0.25 of the step, and a contact 0.5 behind gives -0.25.
                    var fraction = all.magnitude / length;    // 比值
                    
                    var be_height = out_point - p2;
                    var inside = VectorMath.Dot(be_height.normalized, (to.ToVec2() - p2).normalized) < 0;
                    fraction = inside ? fraction : Math.Min(fraction, 1);
                    fraction = inside ? fraction * -1 : fraction;
                
                    // 计算出点
                    var offset = (to - from) * fraction;
                    // The offset uses the 3D step, so height is scaled by the same fraction.
                    dst = from + offset;
                }

                return block;
            }
            
        }
        /// <summary>
        /// Unlike the push-run filter, this one also rejects entities whose own collision flag is
        /// off.
        /// </summary>
        private static bool is_valid(IModelEntity en)
        {
            if (en.isDisposed || en.active == false || en.physicStatus.useCollide == false || en.visible == false)
            {
                return false;
            }
            if (en.mode == ActionMode.InActivate 
                || en.mode == ActionMode.Dead
                || en.mode == ActionMode.Execute)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Restores the physics status only while an entity is still set, then clears all
        /// references so the runner can be set up again.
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
