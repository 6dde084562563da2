/*
 * Each frame, while a camera is set, moves this object so that a window of the given size follows
 * the camera across the boundary rect. The rect's corners are scaled into world XZ and projected
 * to the viewport. The viewport origin's place in the rect CaculateBoundary returns for those
 * points gives a fraction. The window is placed at that fraction inside the boundary, clamped, and
 * turned back into a world position.
 */
using pure.utils.mathTools;
using UnityEngine;

namespace game.mono.isometric
{
    /// <summary>
    /// 地图矩形边界，用于矩形范围限定摄像机拖动范围
    /// </summary>
    public abstract class IsoBoundary_Dll : MonoBehaviour
    {
        /// <summary>
        /// 目标摄像机
        /// </summary>
        /// <remarks>假设摄像机绕y轴有旋转</remarks>
        public Camera targetCamera;

        /// <summary>
        /// Shared by all instances and overwritten on each Update, so its contents hold only during
        /// one call.
        /// </summary>
        private static Vector3[] pointA = new Vector3[4];


        /// <summary>
        /// 边界矩形
        /// </summary>
        public Rect boundary = new Rect(0, 0, 2048, 2048);

        /// <summary>
        /// 显示尺寸
        /// </summary>
        public Vector2 size = new Vector2(1024, 1024);

        private static void Push(Rect rect, Vector3[] to)
        {
            to[0] = new Vector3(rect.x, 0, rect.y);
            to[1] = new Vector3(rect.xMax, 0, rect.y);
            to[2] = new Vector3(rect.xMax, 0, rect.yMax);
            to[3] = new Vector3(rect.x, 0, rect.yMax);
        }

        public void Update()
        {
            if(targetCamera)
            {
                Push(boundary, pointA);
                var wtv = Matrix4x4.Scale(Vector3.one * 0.025f);
                for(var i = 0; i < 4; ++i)
                {
                    pointA[i] = targetCamera.WorldToViewportPoint(wtv.MultiplyPoint(pointA[i]));
                }

                var rect = pointA.CaculateBoundary();

                // Example: a projected rect with x = -0.5 and width 2 gives fracX = 0.5 / 1 = 0.5.
                // With the default boundary width 2048 and size 1024, x = 0.5 * 1024 + 0 = 512.
                var fracX = (0 - rect.x) / (rect.width - 1);
                var fracY = (0 - rect.y) / (rect.height - 1);
                var x = fracX * (boundary.width - size.x) + boundary.x;
                var y = fracY * (boundary.height - size.y) + boundary.y;
                var rt = new Rect(new Vector2(x, y), size);

                // The result is clamped into the boundary rect on each side.
                if(rt.x <= boundary.x)
                {
                    rt.x = boundary.x;
                }
                // Setting xMax keeps x and changes the width, so an overhang past the far edge
                // shrinks the window rather than moving it.
                if(rt.xMax >= boundary.xMax)
                {
                    rt.xMax = boundary.xMax;
                }
                if(rt.y <= boundary.y)
                {
                    rt.y = boundary.y;
                }
                if(rt.yMax >= boundary.yMax)
                {
                    rt.yMax = boundary.yMax;
                }

                // rt.position becomes (x, y, 0) and is scaled by the same 0.025 used on the
                // corners. Its y then moves to z, and the height is kept from localPosition.y; for
                // example, (512, 256) gives (12.8, h, 6.4).
                var targetPos = wtv.MultiplyPoint(rt.position);
                targetPos.z = targetPos.y;
                targetPos.y = transform.localPosition.y;

                transform.position = targetPos;
            }
        }
    }
}
