using UnityEngine;

namespace game.mono.mono
{
    /// <summary>
    /// Escape points for fleeing NPCs: its child objects.
    /// </summary>
    public abstract class EscapeGroup_Dll : MonoBehaviour
    {
        /// <summary>
        /// The point farthest from the threat, if it lies at least minDistance away from it.
        /// </summary>
        public bool TryGetEscapePosition(Vector3 awayFrom, float minDistance, out Vector3 target)
        {
            target = Vector3.zero;
            var best = -1f;
            for (var i = 0; i < transform.childCount; i++)
            {
                var p = transform.GetChild(i).position;
                var d = (p - awayFrom).sqrMagnitude;
                if (d >= minDistance * minDistance && d > best)
                {
                    best = d;
                    target = p;
                }
            }
            return best >= 0;
        }
    }
}
