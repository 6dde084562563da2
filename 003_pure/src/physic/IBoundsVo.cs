/*
 * Describes an object that exposes its Bounds and holds a settable OctiveTree reference.
 */
using UnityEngine;

namespace pure.physic {
    public interface IBoundsVo {
        Bounds aabb { get; }
        OctiveTree octive { get; set; }
    }
}
