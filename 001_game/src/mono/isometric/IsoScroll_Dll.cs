/*
 * Draws a background strip that scrolls by moving its texture coordinates. Initialize scales the
 * object so the mesh can be built in canvas pixels, builds the mesh and a material copy, and loads
 * the first texture of the configured set from the asset database. Each Tick then adds speed to
 * the offset and rebuilds the mesh only when the offset has changed. The mesh is four quads that
 * split a size.x by size.y window at the wrapped offset, so the texture appears to move and repeat
 * without any change to the material.
 */
using System.Collections.Generic;
using pure.assetdb;
using pure.utils.material;
using UnityEngine;

namespace game.mono.isometric
{
    /// <summary>
    /// 背景条，持续滚动背景来模拟移动效果
    /// </summary>
    public abstract class IsoScroll_Dll : IsoGraphics
    {
        /// <summary>
        /// 滚动速度
        /// </summary>
        public Vector2 speed = Vector2.zero;

        /// <summary>
        /// 尺寸
        /// </summary>
        public Vector2 size = new Vector2(100f, 100f);

        /// <summary>
        /// 开始偏移
        /// </summary>
        public Vector2 startOffset = Vector2.zero;

        private MeshFilter _filter;
        private List<Vector3> _vertics = new List<Vector3>();
        private List<Vector2> _uvs = new List<Vector2>();
        private List<int> _indics = new List<int>();
        private MeshRenderer _renderer;
        private Material _material;
        private Mesh _mesh;
        private IsoCanvas_Dll _canvas;
        private Asset_Texture _asset;
        private Texture2D _texture;

        /// <summary>
        /// Grows by speed on every Tick and is never wrapped here; make_mesh wraps it with
        /// Mathf.Repeat. Speed is therefore in pixels per tick, not per second.
        /// </summary>
        public Vector2 posOffset;

        protected void OnEnable()
        {
        }

        protected void Awake()
        {
            _filter = GetComponent<MeshFilter>();
            _renderer = GetComponent<MeshRenderer>();
        }

        private void rebuild()
        {
            if(!_canvas)
            {
                _canvas = GetComponentInParent<IsoCanvas_Dll>();
            }
            if(_canvas)
            {
                // The mesh is built in pixel units, so scaling x and z by 1 / pixelPerUnits
                // converts them. For example, 100 pixels per unit turns a 256-pixel strip into
                // 2.56 local units, while y stays 1.
                var s = Vector3.one / _canvas.pixelPerUnits;
                s.y = 1;
                transform.localScale = s;
            }
        }

        private void build_mesh()
        {
            if(!_mesh)
            {
                _mesh = new Mesh();
            }

            make_mesh();

            if(!_filter)
            {
                _filter = GetComponent<MeshFilter>();
            }

            if(_filter)
            {
                _filter.mesh = _mesh;
            }
        }

        private void build_material()
        {
            if(!_material)
            {
                // The base material is copied only once; later Initialize calls reapply the shader
                // and setup to the same copy.
                _material = new Material(material);
            }

            var shader = SelectShader();
            _material.shader = shader;

            SetupMaterial(_material);
            // Only the first URL in the texture set is used, and MainTex is set even when nothing
            // was loaded, which leaves it null.
            if(texture != null && texture.textures != null && texture.textures.Length > 0)
            {
                load_texture(texture.textures[0]);
            }
            _material.SetTexture(ShaderProperty.MainTex, _texture);

            if(!_renderer)
            {
                _renderer = GetComponent<MeshRenderer>();
            }
            if(_renderer)
            {
                _renderer.material = _material;
            }
        }

        /// <summary>
        /// The asset is looked up and read only while no texture is held; MainTex is then set to
        /// the texture read.
        /// </summary>
        private void load_texture(string url)
        {
            if(!_texture)
            {
                read_assetbundle(url);
            }
        }

        private void read_assetbundle(string url)
        {
            _asset = AssetDB.instance.SelectOne<Asset_Texture>(AssetType.Texture, url);
            _texture = _asset?.Read(AssetLife.SceneLife).asset as Texture2D;
        }

        protected internal override void Initialize(Rect area)
        {
            // Order matters: build_mesh creates _mesh, which make_mesh writes into on every later
            // Tick, so Tick relies on Initialize having run.
            rebuild();
            build_mesh();
            build_material();
        }

        protected internal override void Tick(Rect area)
        {
            update_uvs();
        }

        private void update_uvs()
        {
            posOffset += speed;
            var newPosOffset = startOffset + posOffset;
            // The mesh is rebuilt only when the summed offset changes, so a zero speed causes no
            // rebuilds.
            if(newPosOffset != _uvpos)
            {
                _uvpos = newPosOffset;
                make_mesh();
            }
        }

        private Vector2 _uvpos;

        private void make_mesh()
        {
            // sw and sh are the strip size as a fraction of the texture, so the scroll repeats
            // over the texture's first size.x by size.y pixels. Example: texture width 512, size.x
            // 256 and offset 128 give sw = 0.5, uv.x = Repeat(0.25, 0.5) = 0.25 and uv.z = 0.75.
            float sw = size.x / texture.width;
            float sh = size.y / texture.height;
            var uv = new Vector4
                {
                    x = Mathf.Repeat(_uvpos.x / texture.width, sw),
                    y = Mathf.Repeat(_uvpos.y / texture.height, sh),
                };
            if(uv.x < 0)
            {
                uv.x += sw;
            }
            if(uv.y < 0)
            {
                uv.y += sh;
            }
            uv.z = uv.x + sw;
            uv.w = uv.y + sh;

            _vertics.Clear();
            _uvs.Clear();
            _indics.Clear();

            // The four quads split the strip at the wrapped offset. d0 shows the part from uv.x to
            // the end of the window, and d1 shows the wrapped start to its right; d2 and d3 do the
            // same for the wrapped rows. At offset 0 some quads have zero area, but all four are
            // still added.
            draw_d0(uv);
            draw_d1(uv);
            draw_d2(uv);
            draw_d3(uv);

            _mesh.Clear(false);
            _mesh.SetVertices(_vertics);
            _mesh.SetUVs(0, _uvs);
            _mesh.SetIndices(_indics, MeshTopology.Triangles, 0);
            _mesh.RecalculateNormals();
        }

        private void add_quad(Vector4 vert, Vector4 uv)
        {
            var idx = _vertics.Count;
            _vertics.Add(new Vector3(vert.x, 0, vert.y));
            _vertics.Add(new Vector3(vert.z, 0, vert.y));
            _vertics.Add(new Vector3(vert.z, 0, vert.w));
            _vertics.Add(new Vector3(vert.x, 0, vert.w));

            _uvs.Add(new Vector2(uv.x, uv.y));
            _uvs.Add(new Vector2(uv.z, uv.y));
            _uvs.Add(new Vector2(uv.z, uv.w));
            _uvs.Add(new Vector2(uv.x, uv.w));

            _indics.Add(idx);
            _indics.Add(idx + 2);
            _indics.Add(idx + 1);
            _indics.Add(idx);
            _indics.Add(idx + 3);
            _indics.Add(idx + 2);
        }

        private void draw_d0(Vector4 uv)
        {
            float sw = size.x / texture.width;
            float sh = size.y / texture.height;
            // Continuing the example, uv.z 0.75 is cut to 0.5, so this quad spans x from 0 to (0.5
            // - 0.25) * 512 = 128, with u from 0.25 to 0.5.
            if(uv.z > sw)
            {
                uv.z = sw;
            }
            if(uv.w > sh)
            {
                uv.w = sh;
            }

            var vet = new Vector4
                {
                    x = 0, y = 0, z = (uv.z - uv.x) * texture.width, w = (uv.w - uv.y) * texture.height,
                };
            add_quad(vet, uv);
        }

        private void draw_d1(Vector4 uv)
        {
            float sh = size.y / texture.height;
            if(uv.w > sh)
            {
                uv.w = sh;
            }
            // This quad fills the rest of the strip, x from 256 - 0.25 * 512 = 128 to 256, with u
            // running from 0 to the old uv.x of 0.25, so the texture continues from its start.
            var vet = new Vector4
                {
                    x = size.x - uv.x * texture.width,
                    y = 0,
                    z = size.x,
                    w = (uv.w - uv.y) * texture.height,
                };
            uv.z = uv.x;
            uv.x = 0;
            add_quad(vet, uv);
        }

        private void draw_d2(Vector4 uv)
        {
            float sw = size.x / texture.width;
            if(uv.z > sw)
            {
                uv.z = sw;
            }
            var vet = new Vector4
                {
                    x = 0,
                    y = size.y - uv.y * texture.height,
                    z = (uv.z - uv.x) * texture.width,
                    w = size.y,
                };
            uv.w = uv.y;
            uv.y = 0;
            add_quad(vet, uv);
        }

        private void draw_d3(Vector4 uv)
        {
            // Because uv.z - uv.x always equals sw here, z and w come out as size.x and size.y, so
            // this corner quad ends at the strip's far corner.
            var vet = new Vector4
                {
                    x = size.x - uv.x * texture.width,
                    y = size.y - uv.y * texture.height,
                    z = (uv.z - uv.x) * texture.width,
                    w = (uv.w - uv.y) * texture.height,
                };
            uv.z = uv.x;
            uv.x = 0;
            uv.w = uv.y;
            uv.y = 0;
            add_quad(vet, uv);
        }

        protected void OnDestroy()
        {
            // Only the mesh, the material copy and the asset read made here are released; the base
            // material is left alone.
            if(_mesh)
            {
                DestroyImmediate(_mesh);
            }
            if(_material)
            {
                DestroyImmediate(_material);
            }
            if(_asset != null)
            {
                _asset.DestroyImmediate();
            }
        }
    }
}
