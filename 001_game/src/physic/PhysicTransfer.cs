/*
 * Copies game entity state into cpp_agent and cpp_bullet structs, and copies results from those
 * structs back onto the entities. to_agents and to_bullet fill the structs. back_agents and
 * back_bullet apply the returned triangle, position, velocity or stop flag. to_wall fills an agent
 * struct for a collide wall. The structs are passed by ref, so they are written in place.
 */
using game.ai.firefx;
using pure.physic;
using pure.utils.debug;
using UnityEngine;

namespace game.physic{
    public static class PhysicTransfer {
        /// <summary>
        /// Shared fallback for every entity without RVO data; nothing here writes to it.
        /// </summary>
        static readonly RvoData m_default_rvo = new();
        public static void to_agents(game.ai.entity.IModelEntity e, ref cpp_agent dst,bool tranlsate, ref Matrix4x4 world_to_local) {
            dst.id = e.id;
            dst.triangle = e.triangle;
            dst.radius = e.radius;
            // An entity with no physic object gets weight 0.
            dst.weight = e.physic == null ? 0 : e.physic.collideLevel;
            dst.maxSpeed = e.maxSpeed;
            dst.mode = (short)e.physicStatus;
            var v = e.position;
            // Only the position is moved into the local space given by world_to_local; velocity
            // and preferred velocity are copied unchanged.
            if (tranlsate) v = world_to_local.MultiplyPoint(v);
            dst.pos = v;
            dst.velocity = e.velocity;
            dst.prefVelocity = e.preferVelocity;

            var rvo = e.rvo;
            if (rvo == null) {
                rvo = m_default_rvo;
                // The error is logged only when the entity actually uses RVO; the default values
                // are applied either way.
                if( e.physicStatus.useRvo) GlobalLogger.Error(e.name + " has not rvo data");
            }
            dst.neighborDistance = rvo.neighborDistance;
            dst.timeHorizon = rvo.timeHorizon;
            dst.timeHorizonObst = rvo.timeHorizonObst;
            dst.obstDistance = rvo.obstDistance;
        }

        public static void back_agents(IPhysicScene scene,ref cpp_agent dst, IMovable e) {
            e.triangle = dst.triangle;
            // Position is applied through MoveTo, while triangle and velocity are assigned
            // directly.
            e.MoveTo(dst.pos);
            e.velocity = dst.velocity;
        }

        public static void to_bullet(IBullet b, ref cpp_bullet dst) {
            dst.id = b.id;
            dst.triangle = b.triangle;
            dst.useGravity = (byte)(b.physicStatus.useGravity ? 1 : 0);
            dst.useCollide = (byte)(b.physicStatus.useCollide ? 1 : 0);
            // Overwrites the triangle copied above whenever useCollide is 1, so colliding bullets
            // always go in with triangle -1.
            if( dst.useCollide!=0 )
                dst.triangle = -1; // disable find triangle
            dst.position = b.position;
            dst.prevPosition = b.prevPosition;
        }

        public static void back_bullet(ref cpp_bullet src, IBullet b) {
            b.triangle = src.triangle;
            // The returned previous position becomes the bullet's ground position.
            b.groudPosition = src.prevPosition;
            // A stopped bullet keeps its current position; only a running bullet is moved to the
            // returned position.
            if (src.stopped == 1) {
                b.stopped = true;
            } else{
                b.MoveTo(src.position);
            }
        }
        public static void to_wall(CollideWall e, ref cpp_agent dst) {
            // Entity-hosted walls carry the entity id, triangle, weight and RVO mode; other walls
            // use the component id, triangle -1 and zero speed.
            if (e.type == CollideWall.HostType.Entity) {
                dst.id = e.entityId;
                dst.triangle = e.triangle;
                dst.weight = e.weight;
                dst.mode = (short)e.rvo;
            }else{
                dst.id = e.componentId;
                dst.triangle = -1;
                dst.mode = 4; // passive
                dst.maxSpeed = 0;
            }
            dst.radius = e.radius;
            dst.pos = e.position;
            // Velocities and RVO distances are zeroed for every wall, but for entity walls
            // maxSpeed keeps whatever dst already held.
            dst.velocity = new();
            dst.prefVelocity = new();
            dst.neighborDistance = 0;
            dst.timeHorizon = 0;
            dst.timeHorizonObst = 0;
            dst.obstDistance = 0;
        }
    }
}
