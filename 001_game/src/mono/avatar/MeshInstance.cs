/*
 * Holds one mesh and one material for part of an avatar. These are either a raw mesh and material
 * used as they are, or a generated mesh whose UVs are remapped into a MaterialList atlas. The
 * material and mesh properties choose between the two, and Dispose frees only the generated mesh
 * and the MaterialList reference.
 */
using System.Collections.Generic;
using pure.utils.atlaspack;
using pure.utils.memory;
using game.ai.entity;
using game.manager;
using pure.utils.mathTools;
using pure.utils.material;
using UnityEngine;

namespace game.mono.avatar
{
    internal class MeshInstance : System.IDisposable
    {
        private static readonly SkinVariantCondition[] conditions = new SkinVariantCondition[3];
        private static readonly List<Unit> s_units = new List<Unit>();
        private static readonly IRectPack pack = new CppRectPack(1024, 104);
        private static readonly TextureArea[] test = new TextureArea[1];


        private Material _mainMat;
        private Shader _mainShader;
        private readonly int _lod;
        private Mesh _gmesh;
        private Mesh _rawmesh;
        private Material _rawmat;
        private MaterialList _gmat;


        /// <summary>
        /// Prefers the atlas material whenever a MaterialList is held.
        /// </summary>
        internal Material material => _gmat == null ? _rawmat : _gmat.material;
        /// <summary>
        /// Prefers the raw mesh while it still exists.
        /// </summary>
        internal Mesh mesh => _rawmesh ? _rawmesh : _gmesh;

        internal MeshInstance(int lod)
        {
            _lod = lod;
        }

        private void fill_condition(RenderSlot main, AvatarPart part)
        {
        }

        internal void Collect(List<AvatarPart> infos, RenderSlot main)
        {
        }

        /// <summary>
        /// Replaces the shader with whatever Shader.Find returns for the same name.
        /// </summary>
        private static void replace_shader(Material m)
        {
            var shader = m.shader;
            if (shader)
            {
                m.shader = Shader.Find(shader.name);
            }
        }

        /// <summary>
        /// Writes size UVs from src into to, starting at start, and maps each into the atlas
        /// rectangle as u' = x + u * z and v' = y + v * w. Example: offset (0.5, 0, 0.25, 0.5) maps
        /// (1, 1) to (0.75, 0.5). There are no bounds checks, so to must hold start + size entries.
        /// </summary>
        private static unsafe void transfer_uv(Vector2* src, Vector2* to, int start, int  size, Vector4 offset)
        {
            for (int i = 0; i < size; i++)
            {
                Vector2 v = src[i];
                v.x = offset.x + v.x * offset.z;
                v.y = offset.y + v.y * offset.w;
                to[i + start] = v;
            }
        }

        private bool try_push(AvatarPart part, RenderSlot main)
        {
            fill_condition(main, part);

            return false;
        }

        /// <summary>
        /// The raw mesh and material are not destroyed here. Releasing the MaterialList lets it
        /// free its atlas once its last user releases.
        /// </summary>
        public void Dispose()
        {
            if (_gmesh)
            {
                Object.DestroyImmediate(_gmesh);
            }
            _gmesh = null;
            if (_gmat != null)
            {
                _gmat.Release();
            }
            _gmat = null;
        }


        /// <summary>
        /// Pairs a material with a mesh.
        /// </summary>
        private struct Unit
        {
            /// <summary>
            /// 材质
            /// </summary>
            internal Material mat;

            internal Mesh mesh;

            internal Unit(Material m, Mesh s)
            {
                mat = m;
                mesh = s;
            }
        }
    }
}
