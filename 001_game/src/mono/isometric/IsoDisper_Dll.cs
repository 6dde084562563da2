/*
 * Acts as a mesh and material modifier for the IsoLayer_Dll on the same object. ModifyMesh
 * replaces the layer mesh with a grid of quads, one per pixels-sized cell of the layer texture,
 * and each quad carries its cell's place in a second UV set. ModifyMaterial gives a tile's
 * material its place in the layer plus the mask, gradient, distance, blend and depth-test
 * settings. A ratio, changed through SetRatio, animation or the inspector, picks a colour from the
 * colors gradient. That colour is tinted by the layer colour and pushed to the layer's tile
 * materials through Foreach.
 */
using pure.utils.material;
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;

namespace game.mono.isometric
{
    /// <summary>
    /// 扩散工具
    /// </summary>
    /// <remarks>max sprit 65535</remarks>
    public abstract class IsoDisper_Dll : MonoBehaviour, IIsoLayerMeshModifier, IIsoLayerMaterialModifier
    {
        private IsoLayer_Dll _layer;

        /// <summary>
        /// 依赖的UI层对象
        /// </summary>
        private IsoLayer_Dll isolayer
        {
            get
            {
                // Unity's overloaded bool test makes this fetch the component again if the cached
                // one was destroyed.
                if(!_layer)
                {
                    _layer = GetComponent<IsoLayer_Dll>();
                }
                return _layer;
            }
        }

        public Texture2D mask;

        public Texture2D gradient;

        public Vector2 pixels = new Vector2(8, 8);

        public Vector2 distance = new Vector2(300, 0);

        public BlendMode src = BlendMode.SrcAlpha;

        public BlendMode dst = BlendMode.OneMinusSrcAlpha;

        public CompareFunction ztest = CompareFunction.LessEqual;

        private const float UV_BIAS = 0.002f;

        private List<Vector3> _vertices = new List<Vector3>();

        private List<Vector2> _uvs0 = new List<Vector2>();

        private List<Vector2> _uvs1 = new List<Vector2>();

        private List<int> _indices = new List<int>();

        public Mesh ModifyMesh(Mesh mesh)
        {
            var tex = isolayer.texture;

            var dw = (int) pixels.x;
            var dh = (int) pixels.y;
            // A zero cell size would divide by zero below, so the layer mesh is returned
            // untouched.
            if(dh == 0 || dw == 0)
                return mesh;

            // This is integer division: segW = 1001 with 8-pixel cells gives 125 columns, and
            // posStep.x becomes 8.008 so the quads still span the full width. If a cell is larger
            // than the texture, the count is 0, no quads are made and the mesh ends up empty.
            var totalW = tex.segW / dw;
            var totalH = tex.segH / dh;
            // 16000 quads are 64000 vertices, just under the 65535 a 16-bit index buffer can
            // address. For example, 1024 x 512 with 8 x 8 cells gives 128 * 64 = 8192 quads.
            if(totalW * totalH > 16000)
            {
                Debug.LogError(string.Format("mesh overside :{0}", totalW * totalH));
                return mesh;
            }
            _vertices.Clear();
            _uvs0.Clear();
            _uvs1.Clear();
            _indices.Clear();

            var rect = new Vector4(0, 0, tex.segW, tex.segH);
            var rect2 = new Vector4(0 + UV_BIAS, 0 + UV_BIAS, 1 - UV_BIAS, 1 - UV_BIAS);
            var posStep = new Vector2((rect.z - rect.x) / totalW, (rect.w - rect.y) / totalH);
            var uvStep = new Vector2((rect2.z - rect2.x) / totalW, (rect2.w - rect2.y) / totalH);

            // uv1 holds the cell's origin scaled into one tile's share of the layer. With segX = 4
            // and 128 columns, the last column gets 127 / 128 / 4, just under 0.25.
            var tileStep = new Vector2(1.0f / totalW / tex.segX, 1.0f / totalH / tex.segY);

            Vector2 va;
            Vector2 vb;
            Vector2 va2;
            Vector2 vb2;
            Vector2 vx2;
            for(var row = 0; row < totalH; row++)
            {
                for(var col = 0; col < totalW; col++)
                {
                    va = new Vector2(rect.x + posStep.x*col, rect.y + posStep.y*row);
                    vb = new Vector2(rect.x + posStep.x*(col + 1), rect.y + posStep.y*(row + 1));

                    va2 = new Vector2(rect2.x + uvStep.x*col, rect2.y + uvStep.y*row);
                    vb2 = new Vector2(rect2.x + uvStep.x*(col + 1), rect2.y + uvStep.y*(row + 1));

                    _vertices.Add(new Vector3(va.x, 0, va.y));
                    _uvs0.Add(new Vector2(va2.x, va2.y));

                    _vertices.Add(new Vector3(va.x, 0, vb.y));
                    _uvs0.Add(new Vector2(va2.x, vb2.y));

                    _vertices.Add(new Vector3(vb.x, 0, vb.y));
                    _uvs0.Add(new Vector2(vb2.x, vb2.y));

                    _vertices.Add(new Vector3(vb.x, 0, va.y));
                    _uvs0.Add(new Vector2(vb2.x, va2.y));

                    vx2 = new Vector2(tileStep.x*col, tileStep.y*row);
                    _uvs1.Add(vx2);
                    _uvs1.Add(vx2);
                    _uvs1.Add(vx2);
                    _uvs1.Add(vx2);

                    // Four vertices are added per cell in row-major order, so this is the current
                    // cell's first vertex; its two triangles are 0-1-2 and 2-3-0.
                    var index = (row*totalW + col)*4;
                    _indices.Add(index + 0);
                    _indices.Add(index + 1);
                    _indices.Add(index + 2);
                    _indices.Add(index + 2);
                    _indices.Add(index + 3);
                    _indices.Add(index + 0);
                }
            }

            // Clearing first drops the old index buffer, which could otherwise reference vertices
            // beyond a smaller new vertex list.
            mesh.Clear();
            mesh.SetVertices(_vertices);
            mesh.SetUVs(0, _uvs0);
            mesh.SetUVs(1, _uvs1);
            mesh.SetIndices(_indices.ToArray(), MeshTopology.Triangles, 0);
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            mesh.RecalculateTangents();
            return mesh;
        }

        private void modify_material(Material material)
        {
            material.SetTexture(ShaderProperty.DisperMask, mask);
            material.SetTexture(ShaderProperty.DisperGradient, gradient);

            material.SetVector(ShaderProperty.DisperDistance, distance);

            material.EnableKeyword("LAYER_DISPER");

            material.renderQueue = isolayer.GetRenderQueue().transparent;
            
            material.SetInt(ShaderProperty.ZTest, (int) ztest);
            material.SetInt(ShaderProperty.Source, (int) src);
            material.SetInt(ShaderProperty.Dest, (int) dst);
        }

        public Material ModifyMaterial(IsoTile_Dll tile, Material material)
        {
            var seg = isolayer.texture;
            var size = new Vector2(1.0f / seg.segX, 1.0f / seg.segY);
            // Example: segX = 4, segY = 2, col 3, row 1 gives (0.75, 0.5, 0.25, 0.5), which is the
            // tile's offset and size as fractions of the layer.
            var tilepos = new Vector4(tile.col*size.x, tile.row*size.y, size.x, size.y);
            material.SetVector(ShaderProperty.DisperTile, tilepos);
            modify_material(material);
            set_ratio(material);

            return material;
        }

        public Gradient colors = new Gradient();

        [Range(0.0f, 1.0f)]
        public float ratio;

        public void SetRatio(float v)
        {
            // Changes of 0.0001 or less are ignored, so repeated calls with the same value do not
            // walk every tile.
            if(System.Math.Abs(v - ratio) <= 0.0001f) return;
            ratio = v;
            call_update();
        }

        /// <summary>
        /// Unity calls this after an animation writes properties, so an animated ratio also reaches
        /// the tile materials.
        /// </summary>
        protected void OnDidApplyAnimationProperties()
        {
            call_update();
        }

        private void call_update()
        {
            isolayer.Foreach(iter_tile);
        }

        private void iter_tile(IsoTile_Dll tile)
        {
            var material = tile.GetMaterial();
            // Tiles without a material copy are skipped; ModifyMaterial applies the ratio to any
            // material it is given.
            if(material)
            {
                set_ratio(material);
            }
        }

        private void set_ratio(Material material)
        {
            // The gradient colour at ratio is multiplied component-wise by the layer colour; for
            // example, white times a layer colour with alpha 0.5 gives alpha 0.5.
            var c = colors.Evaluate(ratio);
            c *= isolayer.color;
            material.SetColor(ShaderProperty.Color, c);
            material.SetFloat(ShaderProperty.Ratio, ratio);
        }

        private void validate_tile_material(IsoTile_Dll t)
        {
            var material = t.GetMaterial();
            if(material)
            {
                modify_material(material);
                set_ratio(material);
            }
        }

        protected  void OnValidate()
        {
            // Looks the layer up directly, so that inspector edits push every material setting and
            // the ratio to each tile that has a material.
            var lay = GetComponent<IsoLayer_Dll>();
            if(lay)
            {
                lay.Foreach(validate_tile_material);
            }
        }
    }
}
