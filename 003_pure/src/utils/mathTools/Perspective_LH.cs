/*
 * Builds projection matrices for Unity cameras and tests lines against planes and triangles.
 * Matrices are written through Matrix4x4's column-major index, where index = row + 4·column.
 * ViewLH produces the base perspective matrix; SetNearFar, Offset and OffCenter patch it, and the
 * Camera overload assigns the result to the camera. PlaneMath3F derives plane normals and
 * equations from three points, and its point-returning IntersectTriangle wraps the barycentric
 * one.
 */
using UnityEngine;
using UnityEngine.Profiling;
using Matrix4x4 = UnityEngine.Matrix4x4;
using Plane = UnityEngine.Plane;

namespace pure.utils.mathTools
{
    public static class Perspective_LH
    {
        /// <summary>
        /// fov -> 垂直方向视锥夹角(度)
        /// near、far -> 近、远剪切平面的z距离 
        /// aspect -> 屏幕长/宽比例   
        /// </summary>
        public static void ViewLH(float fov, float aspect, float near, float far, out Matrix4x4 perspect)
        {
            // f is the cotangent of half the vertical fov. For example, fov 90 with aspect 2 gives
            // f = 1 and m00 = 0.5.
            float f = 1f / Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad);
            float pa = f / aspect;
            perspect = Matrix4x4.identity;
            perspect[0] = pa;
            perspect[5] = f;
            // The depth terms are m22 and m23, and m32 = -1 makes w = -z. For example, near 1 and
            // far 3 give m22 = -2 and m23 = -3.
            perspect[10] = (far + near) / (near - far);
            perspect[11] = -1;
            perspect[14] = near * far / (near - far) * 2;
            perspect[15] = 0;
        }

        /// <summary>
        /// Rewrites only the two depth entries, so fov, aspect and any offset entries stay as they
        /// were.
        /// </summary>
        public static void SetNearFar(ref Matrix4x4 perspect, float near, float far)
        {
            perspect[10] = (far + near) / (near - far);
            perspect[14] = near * far / (near - far) * 2;
        }

        public static void Offset(float fov, float aspect, float near, float far, Vector2 offset, out Matrix4x4 perspect)
        {
            // Entries 8 and 9 are m02 and m12. Because w = -z, they shift every projected point by
            // -offset in normalized device coordinates.
            ViewLH(fov, aspect, near, far, out perspect);
            //偏移
            perspect[8] = offset.x;
            perspect[9] = offset.y;
        }

        public static void Offset(Camera cam, Vector2 offset)
        {
            Matrix4x4 matrix4X4;
            Offset(cam.fieldOfView, cam.aspect, cam.nearClipPlane, cam.farClipPlane, offset, out matrix4X4);
            // Once projectionMatrix is assigned, the camera keeps this matrix instead of
            // recomputing it from its fov.
            cam.projectionMatrix = matrix4X4;
        }

        /// <summary>
        /// Builds an ortho matrix centred on the view axis. For example, width 10 maps x = 5 to 1,
        /// view z of -zNear maps to -1, and -zFar maps to 1.
        /// </summary>
        public static Matrix4x4 Orth(float width, float height, float zNear, float zFar)
        {
            var orth = Matrix4x4.identity;
            orth[0] = 2f / width;
            orth[5] = 2 / height;
            orth[10] = -2 / (zFar - zNear);
            orth[14] = (zFar + zNear) / (zNear - zFar);
            orth[15] = 1;
            return orth;
        }

        public static void OffCenter(float fov, Rect viewport, float near, float far, Rect canvas, Rect scissor,
            out Matrix4x4 matrix)
        {
            float cam_w = viewport.width;
            float cam_h = viewport.height;

            ViewLH(fov, cam_w / cam_h, near, far, out matrix);

            Vector2 offset = Vector2.zero;
            // Scales m00 and m11 by scissor height over viewport height, then sets m02 and m12
            // from the scissor position. For example, viewport and canvas at the origin, 100×100,
            // with scissor (0,0,50,50) give a scale of 0.5 and m02 = m12 = 0.5.
            float scale = scissor.height / cam_h;
            matrix[0] *= scale;
            matrix[5] *= scale;
            offset.x =
                (viewport.x - canvas.x) * 0.5f;
            offset.y =
                (viewport.y - canvas.y) * 0.5f;
            Rect scale1 = scissor;
            scale1.x -= viewport.x + offset.x;
            scale1.y -= viewport.y + offset.y;
            matrix[8] = (1.0f - scale1.width / cam_w - (scale1.x / cam_w * 2.0f));
            matrix[9] = (1.0f - scale1.height / cam_h - (scale1.y / cam_h * 2.0f));
        }
    }
    public class PlaneMath3F
    {
        /// <summary>
        /// A scratch plane that every CaculateNormal call overwrites.
        /// </summary>
        private static Plane helpP = new Plane(Vector3.up, Vector3.zero);
        public static Vector3 CaculateNormal(Vector3 v0, Vector3 v1, Vector3 v2)
        {
            helpP.Set3Points(v0, v1, v2);
            return helpP.normal;
        }

        public static Vector4 CaculateABCD(Vector3 v0, Vector3 v1, Vector3 v2)
        {
            // The unnormalized normal is cross(v2-v0, v1-v0) and D = -dot(normal, v0), so
            // Ax+By+Cz+D = 0 on the plane. Collinear points give all zeros.
            var abdc = Vector3.Cross(v2 - v0, v1 - v0);
            return new Vector4()
            {
                x = abdc.x,
                y = abdc.y,
                z = abdc.z,
                w = -(abdc.x * v0.x + abdc.y * v0.y + abdc.z * v0.z)
            };
        }

        public static bool IsLineIntersection(Vector3 start, Vector3 dir, Vector3 a, Vector3 b, Vector3 c,  out Vector3 inter)
        {
            var abcd = CaculateABCD(a,b,c);
            Vector3 norm = (Vector3) abcd;
            norm.Normalize();
            dir.Normalize();
            
            // Dividing D by the normal's length pairs it with the unit normal. Since dir is also
            // unit, tp is a signed distance along the line and may be negative.
            float d = abcd.w / ((Vector3) abcd).magnitude;
            float crossing = Vector3.Dot(norm, dir);
            inter = default;
            if (crossing.Equals(0f))
            {
                //平行
                return false;
            }
            //@note: 加上负号
            float tp = (-d - Vector3.Dot(norm, start)) / crossing;
            inter.Set(
                start.x + tp * dir.x,
                start.y + tp * dir.y,
                start.z + tp * dir.z);
            return true;
        }

        public static bool IntersectTriangle(Vector3 start, Vector3 dir, 
            Vector3 v0, Vector3 v1, Vector3 v2, 
            out Vector3 point)
        {
            if (IntersectTriangle(start, dir, v0,v1,v2, out var t, out var u, out var v))
            {
                point =start + dir * t;
                return true;
            }
            point = Vector3.zero;
            return false;
        }
        
        
        public static bool IntersectTriangle(Vector3 start, Vector3 dir, 
            Vector3 v0, Vector3 v1, Vector3 v2, 
            out float t, out float u, out float v)
        {
            t = u = v = 0;
            var edge1 = v1 - v0;
            var edge2 = v2 - v0;
            var tvec = Vector3.Cross(dir, edge2);
            float det = Vector3.Dot(edge1, tvec);
            Vector3 qvec;
            // Negating qvec and det when det is negative accepts hits on either face and keeps the
            // signs of u, v and t consistent.
            if (det > 0)
                qvec = start - v0;
            else
            {
                qvec = v0 - start;
                det = -det;
            }
            // A det below 1e-5 means dir is parallel to the triangle or the triangle is
            // degenerate.
            if (det < 0.00001) return false;
            u = Vector3.Dot(qvec, tvec);
            // u and v are tested against det before any division. After scaling they are the
            // barycentric weights of v1 and v2. t may be negative for hits behind start.
            if (u < 0 || u > det) return false;
            Vector3 pvec = Vector3.Cross(qvec, edge1);
            v = Vector3.Dot(dir, pvec);
            if (v < 0 || (u + v) > det) return false;
            t = Vector3.Dot(edge2, pvec);
            float inv_det = (1.0f / det);
            t *= inv_det;
            u *= inv_det;
            v *= inv_det;
            return true;
        }
    }
}
