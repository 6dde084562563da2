/*
 * Extends an auxiliary so that it also exposes a world position.
 */
using UnityEngine;

namespace pure.stateMachine {
    public interface IAuxSidePosition:IAuxiliary {
        Vector3 position { get; }
    }
}
