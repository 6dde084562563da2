/*
 * Describes a steerable entity that exposes its position, its velocity and its maximum speed.
 */
using UnityEngine;

namespace pure.steer {
    public interface ISteerEntity {
        Vector3 position { get; }
        Vector3 velocity { get; }
        float maxSpeed { get; }

    }
}
