/*
 * Builds a procedural mesh of count³ quads on a regular grid filling a box of the given size, and
 * gives it to the attached MeshRenderer together with a material. All four vertices of each quad
 * share one grid position and differ only by UV, so the quads are degenerate until the material's
 * shader offsets the corners. The mesh is built on Start and rebuilt in the editor one frame after
 * an inspector change. It is destroyed along with the component. While playing, the object moves
 * to the scene's follow target every frame.
 */
using System.Collections;
using UnityEngine;
using game.manager;
using game.ai.entity;
using game.physic;
using Object = UnityEngine.Object;
using Application = UnityEngine.Application;

namespace game.mono.fx
{
    [RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
    public abstract class ShaderParticle_Dll : MonoBehaviour
    {
        [Range(1, 30)]
        public int count = 10;

        public Vector3 size = new Vector3(16, 16, 16);

        Mesh _mesh;

        public Material material;

        /// <summary>
        /// Example: count 10 gives 1000 particles, 4000 vertices and 6000 indices, well under the
        /// 16-bit index limit; counts whose vertices exceed it (e.g. 30 gives 108000) switch the
        /// mesh to 32-bit indices.
        /// </summary>
        Mesh generate_mesh()
        {
            Mesh mesh = new Mesh
            {
                name = name + "_particls",
                indexFormat = count * count * count * 4 > 65535
                    ? UnityEngine.Rendering.IndexFormat.UInt32
                    : UnityEngine.Rendering.IndexFormat.UInt16
            };

            //顶点数量
            int nums = count * count * count;

            // Each grid point gets four vertices, all set to the same position below.
            Vector3[] vertices = new Vector3[nums * 4];

            Vector2[] uvs = new Vector2[nums * 4];

            //三角形关系，4个顶点确定1个四边形面片，由2个三角形构成
            int[] triangles = new int[nums * 6];

            //起始坐标
            Vector3 start = -size * 0.5f;

            //间距
            var gap = new Vector3(size.x / count, size.y / count, size.z / count);

            Vector3 vp = default;
            for (int z = 0; z < count; z++)
            for (int y = 0; y < count; y++)
            for (int x = 0; x < count; x++)
            {
                // Linear cell index with x varying fastest, then y, then z; for example, with
                // count 10, x=3, y=2, z=1 gives 100+20+3 = 123, so the cell owns vertices 492 to
                // 495 and indices 738 to 743.
                int _index = z * (count * count) + y * count + x;

                //位置
                vp = new Vector3(start.x + gap.x * x, start.y + gap.y * y, start.z + gap.z * z);
                for (int i = 0; i < 4; i++)
                {
                    vertices[_index * 4 + i] = vp;
                }

                uvs[_index * 4 + 0].Set(0f, 0f);
                uvs[_index * 4 + 1].Set(0f, 1f);
                uvs[_index * 4 + 2].Set(1f, 1f);
                uvs[_index * 4 + 3].Set(1f, 0f);

                // Two triangles, 0-1-2 and 2-3-0, cover the quad's four UV corners.
                triangles[_index * 6 + 0] = _index * 4;
                triangles[_index * 6 + 1] = _index * 4 + 1;
                triangles[_index * 6 + 2] = _index * 4 + 2;
                triangles[_index * 6 + 3] = _index * 4 + 2;
                triangles[_index * 6 + 4] = _index * 4 + 3;
                triangles[_index * 6 + 5] = _index * 4;
            }

            mesh.vertices = vertices;
            mesh.uv = uvs;
            // Bounds are not recalculated from the vertices; they are set by hand on the next
            // line.
            mesh.SetIndices(triangles, MeshTopology.Triangles, 0, false);

            // The bounds span the full box around the origin, matching a grid that starts at
            // -size/2; the last grid point stops one gap short of +size/2.
            mesh.bounds = new Bounds(Vector3.zero, size);

            return mesh;
        }

        protected void Start()
        {
            setup();
        }

        void setup()
        {
            //生成一个基础mesh
            GetComponent<MeshFilter>().sharedMesh = _mesh = generate_mesh();
            GetComponent<MeshRenderer>().sharedMaterial = material;
            // _Gap carries the box size in xyz and the particle count in w; for example, count 10
            // gives w = 1000.
            var gap = (Vector4) size;
            gap.w = count * count * count;
            material.SetVector("_Gap", gap);
        }

        void kill_mesh()
        {
            if (_mesh)
            {
                // DestroyImmediate is used because this also runs in edit mode, where Unity does
                // not allow the deferred Destroy.
                Object.DestroyImmediate(_mesh);
            }

            _mesh = null;
        }

        protected void OnDestroy()
        {
            kill_mesh();
        }

        protected void Update()
        {
            //根据自己的需要设置运动的方式
            if (Application.isPlaying)
            {
                var tar=SceneCenter.followTarget;
                // Only follow targets that implement IModelEntity are tracked; otherwise the
                // position stays unchanged.
                if (tar is IModelEntity followTarget)
                {
                    transform.position = followTarget.position;
                }
            }
        }

        protected void OnValidate()
        {
            // Outside play mode, the rebuild is deferred to on_valid, which waits one frame before
            // it discards the old mesh and builds a new one.
            if (!Application.isPlaying)
                StartCoroutine(on_valid());
        }

        IEnumerator on_valid()
        {
            yield return null;
            kill_mesh();
            setup();
        }
    }
}
