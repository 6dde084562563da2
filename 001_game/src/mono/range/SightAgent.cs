/*
 * Copies an entity's position, orientation and radius into a small value type, from either a model
 * entity or a movable.
 */
using game.ai.entity;
using game.physic;
using UnityEngine;

namespace game.mono.range {
    public struct SightAgent {
        public Vector3 pos;
        public float   orient;
        public float   radius;

        public static SightAgent Agent(IModelEntity e) {
            return new SightAgent {
                pos    = e.position,
                orient = e.orientation,
                radius = e.radius
            };
        }

        public static SightAgent Agent(IMovable e) {
            SightAgent r = new SightAgent() {
                pos    = e.position,
                radius = e.radius
            };
            // Movables that are not rotatable keep orientation 0, the float default.
            if (e is IRotatable r1) {
                r.orient = r1.orientation;
            }

            return r;
        }
    }
}
