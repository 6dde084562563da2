/*
 * Describes how an entity should react to one hit and builds the handler that plays that reaction.
 * Callers chain its setters. `SetSelf` and `SetAttacker` must come before `SetPush` or `SetPull`,
 * because the move path is computed from both positions at that moment. Several setters merge with
 * earlier values instead of replacing them: stun keeps the maximum, the source flags are OR-ed,
 * deadliness is sticky, and an already-set collide buff is kept. `GetHandler` picks the handler
 * class from `infoType`.
 */
using System;
using game.ai.entity.handler;
using game.ai.entity.handler.dnf;
using game.mono.data;
using game.physic;
using pure.utils.mathTools;
using pure.utils.tween;
using UnityEngine;

namespace game.ai.entity
{
    public class HitInfo
    {
        public Vector3 velocity;
        public PunchPower power;
        public float ignoreAnimInterval;
        /// <summary>
        /// This is also the exclusive upper bound of the random fallback in `GetDirMode`.
        /// </summary>
        private const int MAX_ANGLE = 2;
        private IModelEntity _self;
        public HitSource source { get; private set; }
        public bool deadly { get; private set; }
        /// <summary>
        /// -1 means no collide buff has been assigned yet.
        /// </summary>
        public int collideBuffId { get; private set; } = -1;
        public bool breakable
        {
            // Only hits whose move distance is under 1 count as breakable. A hit that never set a
            // push or pull keeps distance 0, so it is breakable.
            get { return distance < 1f; }
        }
        public IModelEntity attacker { get; private set; }
        public float distance { get; private set; }
        public bool collideWall { get; private set; }
        public int colliderLayerOffset { get; private set; }
        public float stun { get; private set; }
        public float stunFly { get; private set; }
        public float stunSpeed { get; private set; } = 1;
        public float moveDuration { get; private set; }
        public Vector3 moveBegin { get; private set; }
        public Vector3 moveEnd { get; private set; }
        public EaseType moveEase { get; private set; }
        public HitInfoType infoType { get; private set; }
        public HitInfo SetAttacker(IModelEntity value)
        {
            attacker = value;
            return this;
        }
        public HitInfo SetSelf(IModelEntity value)
        {
            _self = value;
            return this;
        }
        /// <summary>
        /// For `Dnf` hits only the distance and buff are stored, and no path is computed. Every
        /// other type computes a path away from the attacker.
        /// </summary>
        public HitInfo SetPush(float length, int buff)
        {
            if (infoType == HitInfoType.Dnf)
            {
                distance = length;
                collideBuffId = buff;
                return this;
            }
            set_moveinfo(length, buff, true);
            return this;
        }
        public HitInfo SetPull(float length, int buff)
        {
            set_moveinfo(length, buff, false);
            return this;
        }
        public HitInfo SetInfoType(HitInfoType value)
        {
            infoType = value;
            return this;
        }
        public IHitHandler GetHandler()
        {
            IHitHandler tp;
            switch (infoType)
            {
                case HitInfoType.Punch:
                    tp = new handler.punch.HitHandler_Punch(this);
                    break;
                case HitInfoType.Hit:
                    tp = new HitHandler_Baisc(this);
                    break;
                case HitInfoType.Dnf:
                    tp = new handler.dnf.HitHandler_Dnf(this);
                    break;
                default:
                    // Any `HitInfoType` outside `Punch`, `Hit` and `Dnf` throws here, so the type
                    // must be set before a handler is requested.
                    throw new Exception(String.Format("{0} is not right hit type", infoType));
            }

            return tp;
        }
        private void set_moveinfo(float length, int buff, bool push)
        {
            // A buff that is already assigned wins. A later push or pull replaces it only while it
            // is still -1.
            collideBuffId = collideBuffId == -1 ? buff : collideBuffId;
            distance = length;
            Vector3 start = _self.position;
            Vector3 direction = start - attacker.position;
            // The direction runs from the attacker to the target. A push extends it, and a pull
            // reverses it. Example: target at (0,0,5), attacker at the origin, length 2. A push
            // ends at (0,0,7), and a pull ends at (0,0,3).
            Vector3 pos = !push ? -direction.normalized * distance : (direction.normalized * distance);
            pos += _self.position;
            IPhysicScene scene = _self.navScene;
            if (scene != null)
            {
                Vector3 p;
                int lo;
                // `Rayblock` clips the end point against the navigation scene for the target's
                // radius. It records whether a wall was hit and the layer offset it reports.
                collideWall = scene.Rayblock(start, pos, _self.radius, out p, out lo);
                colliderLayerOffset = lo;
                pos = p;
                // On a dynamic scene both points are stored in the scene's local space, so the
                // tween follows the scene if it moves.
                if (scene.dynamic)
                {
                    start = scene.worldToLocal.MultiplyPoint(start);
                    pos = scene.worldToLocal.MultiplyPoint(pos);
                }
            }
            moveBegin = start;
            moveEnd = pos;
        }
        public HitInfo SetStun(float stunValue, float flyStunValue)
        {
            // Taking the maximum means repeated calls can only raise the stun. For example,
            // `SetStun(1, 0)` followed by `SetStun(0.5, 2)` leaves stun 1 and fly stun 2.
            stun = Math.Max(stunValue, stun);
            stunFly = Math.Max(flyStunValue, stunFly);
            return this;
        }
        public HitInfo SetStunSpeed(float value)
        {
            // The speed is clamped to [0.1, 1]. For example, 0.05 becomes 0.1 and 3 becomes 1.
            stunSpeed = Math.Min(1, Math.Max(value, 0.1f));
            return this;
        }
        public HitInfo SetSource(HitSource value)
        {
            source |= value;
            return this;
        }
        public HitInfo SetTween(float duration, EaseType easeType)
        {
            moveDuration = duration;
            moveEase = easeType;
            return this;
        }
        public HitInfo SetDead(bool value)
        {
            deadly = value || deadly;
            return this;
        }
        /// <summary>
        /// With an attacker, this measures the angle between the attacker-to-self direction and the
        /// target's facing. That angle is mapped onto 0..2 and rounded: 30° gives 0, and 120° gives
        /// 1. Without an attacker, it falls back to `randomSeed.Next(0, 2)`.
        /// </summary>
        public int GetDirMode()
        {
            if (attacker != null)
            {
                Vector3 direction = _self.position - attacker.position;
                Vector3 forward = VectorMath.Rotate(Vector3.forward, _self.orientation);
                float angle = Vector3.Angle(direction, forward);
                if (angle < 0)
                {
                    angle += 360;
                }

                return Mathf.RoundToInt(angle / 360 * 2);
            }

            return _self.randomSeed.Next(0, MAX_ANGLE);
        }
    }
}
