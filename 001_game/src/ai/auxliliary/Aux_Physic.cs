/*
 * Physical profile of a model entity, rebuilt by ChangeModel from the components on a newly loaded
 * model: collider size, speed table, weight, collision level, hit timing, punch setting and air
 * cylinders. TryGetSpeed picks a speed entry for an action mode, either the single match or a
 * weighted random one. When the model syncs speed to the animator, each tick instead copies the
 * speed whose speedMode matches the animator's SpeedMode value. Ticks also move the cylinder walls
 * with the entity unless its physic status is None. SetEntity must come before ChangeModel, which
 * writes size and speed into the entity.
 */
using System;
using System.Collections.Generic;
using game.ai.entity;
using game.ai.entity.handler.punch;
using game.mono.data;
using game.physic;
using pure.database;
using pure.physic;
using pure.stateMachine;
using pure.ticker;
using pure.utils.animation;
using UnityEngine;

namespace game.ai.auxliliary
{
    public class Aux_Physic : IAuxPhysic, IAuxInternalTick
    {
        public Collider collider { get; private set; }
        public Animator animator { get; private set; }
        private readonly List<CollideWall> _cylinders = new List<CollideWall>();
        public IList<CollideWall> cylinders => _cylinders;
        public float orientInterpolate { get; set; }

        private int _orientlockcount;

        public int orientIntepolateLockCount
        {
            get => _orientlockcount;
            set
            {
                // The count is clamped at zero so extra decrements never make it negative.
                if (value < 0)
                {
                    value = 0;
                }

                _orientlockcount = value;
            }
        }

        public float weight { get; set; }
        public float collideLevel { get; set; }
        public HitAnimationTime hitTime { get; private set; }
        public IPunchSetting punch { get; private set; }
        private IModelEntity _entity;

        void IAuxiliary.SetEntity(IEntity en)
        {
            _entity = (IModelEntity) en;
        }

        void IAuxiliary.Enter()
        {
        }

        public void ChangeModel(GameObject o)
        {
            collider = o.GetComponentInChildren<Collider>();
            animator = o.GetComponentInChildren<Animator>();

            // A capsule along the Y axis (direction 1) gives radius and height directly. Any other
            // collider uses its world bounds: size 1 x 2 x 0.6 gives radius 0.5 and height 2. With
            // no collider the fallback is radius 0.2 and height 2.
            if (collider is CapsuleCollider cap && cap && cap.direction == 1)
            {
                _entity.radius = cap.radius;
                _entity.height = cap.height;
            }
            else if (collider)
            {
                var bo = collider.bounds;
                var sz = bo.size;
                _entity.radius = Mathf.Max(sz.x, sz.z) * 0.5f;
                _entity.height = sz.y;
            }
            else
            {
                _entity.radius = 0.2f;
                _entity.height = 2;
            }

            var ph = o.GetComponentInChildren<PhysicData_Dll>();
            if (ph)
            {
                // The current speed and the raw speed that sync_animator_mode restores both start
                // from the model's base speed.
                _entity.speed = _speed = _rawspeed = ph.speed;
                _entity.rvo = ph.rvoData;
                collideLevel = ph.collideLevel;
                weight = ph.weight;
                _speedData = ph.speedData;
                orientInterpolate = ph.orientInterpolate;
                hitTime = ph.hitTime;
                _syncAnimator = ph.syncAnimator;
            }
            else
            {
                _entity.speed = _speed = _rawspeed = 0;
                orientInterpolate = 0;
                weight = 0;
                hitTime = HitAnimationTime.Default;
                _speedData = ZeroBuffer<SpeedData>.Buffer;
                _syncAnimator = false;
            }

            punch = o.GetComponent<IPunchSetting>() ?? DefaultPunch.Default;

            var ac = o.GetComponentInChildren<AirCylinder_Dll>();
            // The list is cleared before the component check, so a model without cylinders drops
            // those of the previous model.
            _cylinders.Clear();
            if (!ac)
            {
                return;
            }

            foreach (var sample in ac.units)
            {
                // Units with a missing transform are skipped; the rest are tagged with this
                // entity's id, triangle and collision level and placed at once.
                if (!sample.transform)
                    continue;
                sample.type = CollideWall.HostType.Entity;
                sample.triangle = _entity.triangle;
                sample.entityId = _entity.id;
                sample.weight = collideLevel;
                sample.UpdatePosition();
                _cylinders.Add(sample);
            }
        }

        private bool _syncAnimator;
        private float _speed;
        private float _rawspeed;
        private SpeedData[] _speedData = ZeroBuffer<SpeedData>.Buffer;

        public bool TryGetSpeed(ActionMode mode, out SpeedData speed)
        {
            // In animator-sync mode the table is not searched, and the current speed comes back
            // with false.
            if (_syncAnimator)
            {
                speed = new SpeedData {speed = _speed, mode = mode, speedMode = 0};
                return false;
            }

            using var lis = default(pure.utils.memory.RecycleListVO<SpeedData>);
            var lst = lis.list;
            foreach (var v in _speedData)
            {
                if (v.mode == mode)
                {
                    lst.Add(v);
                }
            }

            // rnd is nextRandom scaled by the sum of weights, and the first entry whose running
            // total exceeds it wins. Weights 1 and 3 with nextRandom 0.5 give rnd 2, which skips
            // the first (2 < 1 fails) and picks the second (2 < 4). If no entry qualifies, lst[0]
            // stays chosen.
            if (lst.Count > 1)
            {
                //只有一个则取它自己, 否则要按权重取一个随机
                var total = 0f;
                for (var i = 0; i < lst.Count; i++)
                {
                    total += lst[i].weight;
                }

                var c0 = 0f;
                speed = lst[0];
                var rnd = _entity.nextRandom * total;
                for (var i = 0; i < lst.Count; i++)
                {
                    var we = lst[i].weight;
                    if (rnd < we + c0)
                    {
                        speed = lst[i];
                        break;
                    }

                    c0 += we;
                }

                return true;
            }

            if (lst.Count == 1)
            {
                speed = lst[0];
                return true;
            }

            // With no entry for the mode, the current speed is returned with false.
            speed = new SpeedData {speed = _speed, mode = mode, speedMode = 0};
            return false;
        }

        public bool TryGetSpeed(out SpeedData speed)
        {
            return TryGetSpeed(_entity.mode, out speed);
        }

        private void sync_animator_mode()
        {
            if (!_syncAnimator)
            {
                return;
            }

            // The SpeedMode value is truncated to int and matched to the first entry with that
            // speedMode; without a match the raw model speed is restored.
            var md = (int) _entity.animCollection.main[AnimatorType.SpeedMode].value;
            foreach (var sd in _speedData)
            {
                if (sd.speedMode == md)
                {
                    _entity.speed = _speed = sd.speed;
                    return;
                }
            }

            _entity.speed = _speed = _rawspeed;
        }

        void ITicker.Tick(double now)
        {
            sync_animator_mode();
            var status = (PhysicMode) _entity.physicStatus;
            // Cylinders stay where they are while physics is off.
            if (status == PhysicMode.None)
                return;
            for (var i = 0; i < _cylinders.Count; i++)
            {
                var c = _cylinders[i];
                c.triangle = _entity.triangle;
                c.rvo = status;
                c.UpdatePosition();
            }
        }

        void IAuxiliary.Exit()
        {
        }
    }
}
