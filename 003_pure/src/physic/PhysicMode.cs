/*
 * Gives physics feature flags. None is 0 and each feature is its own bit, so gravity, geometry,
 * collide and RVO can be combined.
 */
using System;

namespace pure.physic {
    [Flags]
    public enum PhysicMode {
        None = 0,
        UseGravity = 0x1,
        UseGeometry = 0x2,
        UseCollide = 0x4,
        UseRvo = 0x8
    }
}
