/*
 * Tuning values that FlyExpUnit reads from its loaded prefab for the rise, the pause and the
 * chase.
 */
using UnityEngine;

namespace dorlabex.UI
{
    public class FlyExpCurve : MonoBehaviour
    {
        public AnimationCurve speedCurve;
        public float upDuration = 0.5f;
        public float interval = 1f;
        public float velocity = 10f;
        public float flyHeight = 1.5f;
    }
}
