using UnityEngine;

namespace game.mono.data
{
    /// <summary>
    /// How a drop flies out: ranges picked at random per drop, curves over the flight time, and
    /// its spin.
    /// </summary>
    public abstract partial class DropData_Dll : MonoBehaviour
    {
        public float flyDuration = 0.6f;
        public Vector2 horizontalRange = new Vector2(1, 2);
        public Vector2 perpRange = new Vector2(-0.5f, 0.5f);
        public Vector2 verticalRange = new Vector2(1, 2);
        public AnimationCurve horizotal = new AnimationCurve();
        public AnimationCurve vertical = new AnimationCurve();
        public AnimationCurve perp = new AnimationCurve();
        public Vector3 rotateSpeed;
        public Vector3 maxRotateSpeed = new Vector3(360, 360, 360);
    }
}
