using UnityEngine;

namespace mono.test {
    /// <summary>
    /// Empty component; adds nothing beyond MonoBehaviour.
    /// </summary>
    public sealed class TimeDebuger : MonoBehaviour {
    }
}
