using pure.stateMachine.machine;
using UnityEngine;

namespace game.mono.ai
{
    /// <summary>
    /// A component that gives the state machine an entity runs.
    /// </summary>
    public abstract class MachineSource : MonoBehaviour
    {
        public abstract CpxController GetControl();
    }
}
