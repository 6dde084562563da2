/*
 * Plays an entity's reaction to a hit as an ordered chain of sub-tasks: enter sets the animator
 * modes, fly moves it along a ballistic arc clamped to the ground, end slides it flat, delayback
 * waits a random time, back plays the get-up, and dead closes the chain. Start saves the physic
 * status, turns gravity off and enters the chain. Tick advances it until it finishes and then
 * marks the handler Done, and Stop restores the saved status. Block lets a later hit of the same
 * type merge into the running one, for example by making it deadly or re-entering the chain during
 * Fly. Sub-tasks reach handler state through a context that is rebuilt for each call.
 */
using game.mono.fx;
using pure.physic;
using pure.stateMachine;
using pure.utils.animation;
using pure.utils.task;
using System;
using UnityEngine;

namespace game.ai.entity.handler.dnf
{
    public class HitHandler_Dnf : IHitHandler
    {
        #region 静态成员

        /// <summary>
        /// A shared counter that gives each handler the _uuid shown by ToString.
        /// </summary>
        static int count;

        // 始终设置的时间比实际的动画要短
        const float ANIM_FADE = 0.95f;

        #endregion

        #region 成员

        HitInfo _info;
        IModelEntity _self;
        hit_phase _phase = hit_phase.Idle;
        game.mono.data.HitAnimationTime _hitTime;
        bool _collide;
        int _collideBuff;
        HitSource _source;

        readonly pure.utils.task.TaskSequence<context> _tasks;

        public bool deadly { get; private set; }
        public bool done { get { return _phase == hit_phase.Done; } }
        /// <summary>
        /// The comparison relies on the enum's order: Idle, End, Back and Done count as breakable,
        /// while Start and Fly do not.
        /// </summary>
        public bool breakable
        {
            get
            {
                if (!_info.breakable) return false;
                // 起始阶/飞行阶, 不能打断
                return _phase == hit_phase.Idle || _phase > hit_phase.Fly;
            }
        }
        public bool onAir { get; private set; }
        #endregion

        #region private

        /// <summary>
        /// The status saved in Start, which Stop writes back.
        /// </summary>
        PhysicMode _mode;
        Vector3 _position;
        /// <summary>
        /// The origin of the wall ray in move_to. The fly task resets it to the current position
        /// each time it is entered.
        /// </summary>
        Vector3 _startPos;
        #endregion

        #region public

        readonly int _uuid;
        public override string ToString()
        {
            return $"(dnf[{_uuid.ToString()}], air: {onAir})";
        }
        /// <summary>
        /// The sub-tasks run in the order they are added here, one after another.
        /// </summary>
        public HitHandler_Dnf(HitInfo info)
        {
            _uuid = count++;
            _info = info;
            _source = info.source;
            _collideBuff = info.collideBuffId;
            deadly = info.deadly;

            _tasks = new TaskSequence<context>();

            _tasks.Add(new dnf_enter());
            _tasks.Add(new dnf_fly());
            _tasks.Add(new dnf_end());
            _tasks.Add(new dnf_delayback());
            _tasks.Add(new dnf_back());
            _tasks.Add(new dnf_dead());
        }

        /// <summary>
        /// Only the horizontal part is clipped by the nav scene. The requested height is put back
        /// afterwards, so a wall hit stops sideways motion but not the arc. A blocking layer above
        /// zero flags a collision for the collide buff.
        /// </summary>
        void move_to(Vector3 dst)
        {
            var y = dst.y;
            int ly;
            if (collide(_startPos, ref dst, out ly))
            {
                if (ly > 0) _collide = true;
            }
            dst.y = y;
            _self.MoveTo(dst);
            _position = dst;
        }

        /// <summary>
        /// The ray uses the entity radius plus a 0.3 margin. In a dynamic scene the hit point is
        /// converted into local space. Without a nav scene it returns false with layer 0.
        /// </summary>
        bool collide(Vector3 src, ref Vector3 dst, out int ly)
        {
            var scene = _self.navScene;
            if (scene != null)
            {
                bool ret;
                Vector3 pos;
                ret = scene.Rayblock(src, dst, _self.radius + 0.3f, out pos, out ly);
                dst = scene.@dynamic ? scene.worldToLocal.MultiplyPoint(pos) : pos;
                return ret;
            }
            ly = 0;
            return false;
        }
        void mark_dead()
        {
            _self.mode = game.mono.data.ActionMode.Dead;
        }
        /// <summary>
        /// Returns true when the new hit has been absorbed. Hits of another type are refused, and
        /// once deadly, every same-type hit is swallowed. A hit without Move or Fly only adds its
        /// deadly flag. A moving hit is taken only during Fly, and is refused in every other phase.
        /// </summary>
        public bool Block(HitInfo info)
        {
            if (info.infoType != _info.infoType) return false;
            if (deadly) return true;
            deadly = deadly || info.deadly;
            if (deadly) mark_dead();

            if ((info.source & (HitSource.Move | HitSource.Fly)) == 0)
            {
                // 只是单次打击的情况
                // 产生死亡判定
                return true;
            }
            if (_phase != hit_phase.Fly) return false;
            _source |= info.source;

            // The pending buff of the previous hit fires before _collideBuff is overwritten, so a
            // collision from the earlier flight still uses that hit's buff.
            trigger_collide_buff();

            _collideBuff = info.collideBuffId;
            _info = info;

            var ctx = new context
            {
                handler = this,
                now = _self.time.time,
                info = info,
            };
            _tasks.Enter(ref ctx);
            return true;
        }
        #endregion

        #region IHitHandler

        public IHitHandler SetSelf(IModelEntity value)
        {
            _self = value;
            return this;
        }

        /// <summary>
        /// The previous handler is ignored, and this one always starts from its own state.
        /// </summary>
        public IHitHandler SetPrev(IHitHandler prev)
        {
            return this;
        }

        /// <summary>
        /// Runs only from Idle, so a second call returns without effect.
        /// </summary>
        public IHitHandler Start()
        {
            if (_phase != hit_phase.Idle) return this;

            if (deadly) mark_dead();

            _position = _self.position;
            _startPos = _position;
            var physic = _self.physic;

            _hitTime = physic.hitTime;
            _mode = (PhysicMode)_self.physicStatus;

            var ps = _self.physicStatus;
            // Gravity is turned off because the fly task computes its own arc from the hit's
            // gravity value.
            ps.useGravity = false;
            _self.physicStatus = ps;

            _phase = hit_phase.Start;
            var ctx = new context
            {
                now = _self.time.time,
                handler = this,
                info = _info,
            };
            _tasks.Enter(ref ctx);
            
            return this;
        }

        /// <summary>
        /// Sets the phase index, then fires the punch trigger. The call sites use 0 for the first
        /// hit, 1 for a later hit, 2 for the end slide, 3 for the keep pose and 4 for the lying
        /// wait.
        /// </summary>
        void play_anim(int phase)
        {
            new AnimatorSetJob()
                .SetInt(_self, AnimatorType.PhaseMode, phase);
            new AnimatorSetJob()
                .Trigger(_self, AnimatorType.TriggerPunch);
        }

        /// <summary>
        /// Fires only after a wall collision and when a buff id is set. Both are then reset, so one
        /// collision applies the buff at most once, and a buff that kills the target makes the
        /// handler deadly.
        /// </summary>
        void trigger_collide_buff()
        {
            if (_collide && _collideBuff != -1)
            {
                var att = _info.attacker;
                if (att == null) return;

                var target = _self;
                if (target == null) return;

                var a = lua.BridgeSkillUtils.ExcuteBuff(att.id, target.id, _collideBuff, firefx.BuffExecuteReason.CollideHit);
                if (a.isTargetDead) deadly = true;
                _collide = false;
                _collideBuff = -1;
            }
        }

        /// <summary>
        /// Once Done, ticks do nothing. Otherwise each tick builds a new context from the current
        /// _info, and the chain finishing switches the phase to Done.
        /// </summary>
        public void Tick(double now)
        {
            if (_phase == hit_phase.Done) return;

            var ctx = new context
            {
                now = now,
                handler = this,
                info = _info,
            };
            if (!_tasks.MoveNext(ref ctx))
            {
                _phase = hit_phase.Done;
            }
        }

        /// <summary>
        /// _self is cleared before the status is restored, so any later call that reads _self gets
        /// null.
        /// </summary>
        public void Stop()
        {
            var target = _self;
            _self = null;
            if (target != null)
            {
                target.physicStatus = (pure.physic.PhysicStatus) _mode;
            }
        }
        #endregion

        private enum hit_phase
        {
            Idle,
            Start,
            Fly,
            End,
            Back,
            Done,
        }

        /// <summary>
        /// Passed by ref to every sub-task, and it carries the handler, the current time and the
        /// hit being handled.
        /// </summary>
        private struct context
        {
            internal HitHandler_Dnf handler;
            internal double now;
            internal HitInfo info;
        }

        /// <summary>
        /// MoveNext returns false at once, so this task only sets animator modes. AwayMode is 1
        /// when the source includes Fly, and DirMode comes from the hit direction.
        /// </summary>
        private class dnf_enter : ISubTask<context>
        {
            void ISubTask<context>.Enter(ref context ctx)
            {
                var h = ctx.handler;
                var self = h._self;
                var info = ctx.info;

                if (h._phase == hit_phase.Idle)
                {
                    h._phase = hit_phase.Start;
                    new AnimatorSetJob()
                        .SetInt(self, AnimatorType.SetMode, UnityEngine.Random.value < 0.5f ? 0 : 1);
                }
                new AnimatorSetJob()
                    .SetInt(self, AnimatorType.AwayMode, ((h._source & HitSource.Fly) == 0) ? 0 : 1);
                new AnimatorSetJob()
                    .SetInt(self, AnimatorType.DirMode, info.GetDirMode());
            }

            bool ISubTask<context>.MoveNext(ref context ctx)
            {
                return false;
            }
        }

        private class dnf_fly : ISubTask<context>
        {
            double _time;
            Vector3 _position;
            bool _done;
            double _animDue;
            bool _swithToKeep;

            Vector3 _v0;
            float _duration;

            double _prevHit;
            bool _flying;
            double _due;

            Vector3 _gravity;
            /// <summary>
            /// Single-strike hits mark the task done right away, so MoveNext ends it on the first
            /// check and nothing moves.
            /// </summary>
            void ISubTask<context>.Enter(ref context ctx)
            {
                var h = ctx.handler;
                var info = ctx.info;
                _done = false;
                var power = info.power;

                _gravity = Vector3.up * power.gravity;

                if ((h._source & (HitSource.Move | HitSource.Fly)) == 0)
                {
                    // 只是单次打击的情况
                    _done = true;
                    return;
                }

                start_anim(ref ctx);
                
                h._phase = hit_phase.Fly;
                var v = info.velocity;
                // onAir is set only when the launch has upward velocity.
                if (v.y > 0) h.onAir = true;

                var time = ctx.now;
                var position = h._position;
                _position = position;

                h._startPos = h._position;

                _time = ctx.now;
                // Because this instance is reused when a hit is re-entered, _due keeps the later
                // of the old and new deadlines. For example, an old due of 3.0 and a new hit at
                // 2.0 with a duration of 0.5 keeps 3.0, so the new flight lasts 1.0.
                _due = Math.Max(power.duration + time, _due);
                _duration = (float)(_due - _time);

                _v0 = v;
                _flying = true;
            }

            void start_anim(ref context ctx)
            {
                var now = ctx.now;
                var info = ctx.info;
                // Repeat hits closer together than ignoreAnimInterval skip the animation. With an
                // interval of 0.2, a hit at 1.0 plays and a hit at 1.1 does not.
                if (now - _prevHit < info.ignoreAnimInterval) return;
                _prevHit = now;
                var h = ctx.handler;
                if (h._phase == hit_phase.Start)
                {
                    // The wait is shortened by ANIM_FADE. A begin time of 0.4 gives a due of now +
                    // 0.38.
                    _animDue = ctx.now + h._hitTime.begin * ANIM_FADE;
                    h.play_anim(0);
                }
                else
                {
                    _animDue = ctx.now + h._hitTime.mid * ANIM_FADE;
                    h.play_anim(1);
                }
                _swithToKeep = (h._source & HitSource.Fly) != 0;
            }
            static float get_height(game.physic.IMovable en)
            {
                // Ground height under the entity, or 0 when there is no nav scene.
                return en.navScene?.GetSurface(en.position).y ?? 0;
            }
            bool ISubTask<context>.MoveNext(ref context ctx)
            {
                if (!_done)
                {
                    var h = ctx.handler;
                    var now = ctx.now;
                    var dt = (float)(ctx.now - _time);

                    // The arc is p0 + v0·t + ½·g·t². With v0.y = 5 and a gravity of -10, at t =
                    // 0.5 the height is 2.5 − 1.25 = 1.25 above the start.
                    var pos = _v0 * (dt) + _gravity * dt * dt * .5f + _position;
                    var height = get_height(h._self);

                    if (pos.y < height)
                    {
                        // Landing ends the flight only after 0.1 seconds, so a launch that starts
                        // at or below the ground is not cut off on its first frame.
                        if (dt > 0.1f) set_done();
                        pos.y = height;
                    }
                    h.move_to(pos);

                    if (dt > _duration)
                    {
                        // 移动时间已经到了
                        set_done();
                    }

                    // When the start animation has run its course for a Fly hit, the keep pose is
                    // played once.
                    if (_swithToKeep && now >= _animDue)
                    {
                        if (!_flying)
                        {
                            // 力即将停止
                            set_done();
                        }
                        else
                        {
                            h.play_anim(3);
                            _swithToKeep = false;
                        }
                    }

                    if (_done)
                    {
                        // Any end of the flight, whether by landing or by timeout, clears onAir.
                        h.onAir = false;
                    }
                }

                return !_done;
            }

            void set_done()
            {
                _done = true;
            }
        }

        /// <summary>
        /// Slides the entity along the hit's horizontal velocity for the shortened end time. For
        /// example, a velocity of (4,3,0) with end = 0.5 gives 0.475 s and a distance of (1.9,0,0).
        /// </summary>
        private class dnf_end : ISubTask<context>
        {
            Vector3 _position;
            Vector3 _distance;
            double _start;
            bool _done;
            float _duration;

            void ISubTask<context>.Enter(ref context ctx)
            {
                var h = ctx.handler;
                h._phase = hit_phase.End;

                if ((h._source & HitSource.Fly) == 0)
                {
                    // 直接结束
                    _done = true;
                    return;
                }
                _start = ctx.now;
                _duration = h._hitTime.end * ANIM_FADE;
                // A near-zero end time skips the slide, which also avoids dividing by it in
                // MoveNext.
                if (_duration < 0.01f)
                {
                    _done = true;
                    return;
                }

                var dir = ctx.info.velocity;
                dir.y = 0;
                _distance = dir * _duration;
                _position = h._self.position;

                h.play_anim(2);
            }
            bool ISubTask<context>.MoveNext(ref context ctx)
            {
                if (!_done)
                {
                    // Linear progress is clamped to 1 on the tick that passes the end, so the last
                    // move lands exactly on the target.
                    var per = (float)(ctx.now - _start) / _duration;
                    if (per > 1)
                    {
                        per = 1;
                        _done = true;
                    }

                    var pos = _position + _distance * per;

                    ctx.handler.move_to(pos);
                }
                return !_done;
            }
        }

        /// <summary>
        /// The wait length is picked at random between delayBack.x and delayBack.y. It applies only
        /// to Fly hits that are not deadly. Otherwise _due stays 0 and the task ends on its first
        /// check.
        /// </summary>
        private class dnf_delayback : ISubTask<context>
        {
            double _due;
            void ISubTask<context>.Enter(ref context ctx)
            {
                var h = ctx.handler;
                _due = 0;
                if ((h._source & HitSource.Fly) != 0 && !h.deadly)
                {
                    var bk = ctx.info.power.delayBack;
                    var interval = Mathf.Lerp(bk.x, bk.y, UnityEngine.Random.value);
                    var now = ctx.now;
                    _due = now + interval;
                    h._phase = hit_phase.Back;
                    // The lying animation plays only when the picked interval is positive.
                    if (now < _due)
                    {
                        h.play_anim(4);
                    }
                }
            }

            bool ISubTask<context>.MoveNext(ref context ctx)
            {
                return ctx.now < _due;
            }
        }

        /// <summary>
        /// The pending collide buff is applied first. If it kills the entity, the get-up trigger is
        /// skipped and the task ends at once.
        /// </summary>
        private class dnf_back : ISubTask<context>
        {
            double _due;

            void ISubTask<context>.Enter(ref context ctx)
            {
                _due = 0;
                var h = ctx.handler;
                h._phase = hit_phase.Back;
                if ((h._source & HitSource.Fly) != 0 && !h.deadly)
                {
                    h.trigger_collide_buff();
                    if (!h.deadly)
                    {
                        _due = ctx.now + h._hitTime.back * ANIM_FADE;
                        new AnimatorSetJob()
                            .Trigger(ctx.handler._self, AnimatorType.TriggerBackfree);
                    }
                }
            }
            bool ISubTask<context>.MoveNext(ref context ctx)
            {
                return ctx.now < _due;
            }
        }

        /// <summary>
        /// The last task, which marks the handler Done and sets the animator's dead flag when the
        /// hit was deadly.
        /// </summary>
        private class dnf_dead : ISubTask<context>
        {
            void ISubTask<context>.Enter(ref context ctx)
            {
                var h = ctx.handler;
                h._phase = hit_phase.Done;
                if (h.deadly)
                {
                    new AnimatorSetJob()
                        .SetBool(h._self, AnimatorType.IsDead, true);
                }
            }

            bool ISubTask<context>.MoveNext(ref context ctx)
            {
                return false;
            }
        }
    }
}
