using game.mono.area;
using pure.utils.mathTools;
using UnityEngine;

namespace game.mono.range {
    public abstract class RangeBase {
        public RangeMode mode;
        public EventArea_Dll area;
        public float        radius;

        public Vector3 GetRandomPosition(Vector3 center) {
            if (mode == RangeMode.Area && area) {
                return area.GetRandomPosition();
            } else {
                var angle = 360 * UnityEngine.Random.value;
                var dir   = VectorMath.Rotate(Vector3.forward, angle);
                var dist  = dir * UnityEngine.Random.value * radius;
                return center + dist;
            }
        }

        public bool InRange(Vector3 position, Vector3 center) {
            if (this.mode == RangeMode.Area) {
                return area && area.InRange(position);
            }

            return (position - center).ToVec2().sqrMagnitude < radius.Sqr();
        }

        public Rect GetQTreeDetectRect(Vector3 center) {
            if (mode == RangeMode.Area && area) {
                return area.bounds;
            }

            return new Rect(center.ToVec2() - Vector2.one * radius, Vector2.one * radius * 2);
        }

        public virtual void DrawGizmo(Transform transform) {
            DrawGizmo(transform, Color.red);
        }

        public void DrawGizmo(Transform transform, Color color) {
#if UNITY_EDITOR
            if (mode != RangeMode.Area) {
                var center     = transform.position;
                var height     = 0f;
                var pts        = radius.DrawCircle(center);
                var vol        = pts.Map(p => p.WithZ(height));
                if (pts.Count > 1) {
                    for (int i = 0; i < vol.Count; ++i) {
                        Gizmos.DrawLine(vol[i % pts.Count], vol[(i + 1) % pts.Count]);
                    }
                }
            }
#endif

        }
    }
}
