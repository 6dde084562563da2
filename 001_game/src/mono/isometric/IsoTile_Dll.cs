/*
 * Manages one tile's mesh, position, material and streamed texture. Changes come in through
 * chainable initset_ setters, SetMaterial and SetVisible, and each of these flags what changed
 * with Invalidate. Draw then updates mesh, position, style and visibility for the flagged parts,
 * in that order. The texture is loaded from the asset database only while the tile is visible and
 * not fully transparent, by at most one coroutine at a time, and it is released when the tile is
 * hidden or destroyed. The tile owns its material copy and destroys it when the copy is replaced
 * or the tile is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using pure.assetdb;
using pure.utils.debug;
using pure.utils.material;
using pure.utils.task;
using UnityEngine;
using UnityEngine.Rendering;

namespace game.mono.isometric
{
    /// <summary>
    /// 瓦片组件
    /// </summary>
    public abstract class IsoTile_Dll : game.mono.mono.InvalidatableMono 
    {
        private Texture2D _texture;
        private Vector2 _textureSize;
        private string _textureURL;

        /// <summary>
        /// The lookup result is cached in _asset; a null result is looked up again on the next
        /// call.
        /// </summary>
        private Asset_Texture find_asset()
        {
            return _asset ?? (_asset = AssetDB.instance.SelectOne<Asset_Texture>(AssetType.Texture, _textureURL));
        }

        internal IsoTile_Dll initset_FullTransparent(bool value)
        {
            // Each initset_ setter invalidates only when the value changes, and returns this so
            // calls can be chained.
            if(fullTransparent != value)
            {
                fullTransparent = value;
                Invalidate(InvalidateType.Style);
            }
            return this;
        }

        internal IsoTile_Dll initset_TextureURL(string value)
        {
            if(_textureURL != value)
            {
                _textureURL = value;
                Invalidate(InvalidateType.Style);
            }
            return this;
        }

        internal IsoTile_Dll initset_TextureSize(Vector2 value)
        {
            if(_textureSize != value)
            {
                _textureSize = value;
                // The texture size feeds update_position, so this is a Position invalidation
                // rather than a Style one.
                Invalidate(InvalidateType.Position);
            }
            return this;
        }

        internal IsoTile_Dll initset_Mesh(Mesh value)
        {
            if(_mesh != value)
            {
                _mesh = value;
                // Before Create the filter has not been fetched yet; Create assigns the mesh at
                // that point.
                if(_filter)
                {
                    _filter.mesh = _mesh;
                }
                Invalidate(InvalidateType.Mesh);
            }
            return this;
        }

        internal bool receiveShadow;
        internal LightProbeUsage lightProbe;
        internal ReflectionProbeUsage reflectionProbe;
        internal ShadowCastingMode shadowCast;

        internal IsoTile_Dll initset_Position(int r, int c)
        {
            if(col != c || row != r)
            {
                col = c;
                row = r;
                Invalidate(InvalidateType.Position);
            }
            return this;
        }

        internal IsoTile_Dll Create()
        {
            // Renderer settings are copied only when the renderer is first fetched, so
            // receiveShadow, shadowCast, lightProbe and reflectionProbe must be set before the
            // first Create.
            if(!_render)
            {
                _render = GetComponent<MeshRenderer>();
                _render.receiveShadows = receiveShadow;
                _render.shadowCastingMode = shadowCast;
                _render.lightProbeUsage = lightProbe;
                _render.reflectionProbeUsage = reflectionProbe;
            }
            if(!_filter)
            {
                _filter = GetComponent<MeshFilter>();
                _filter.mesh = _mesh;
            }

            return this;
        }

        private MeshFilter _filter;
        private MeshRenderer _render;
        private Mesh _mesh;
        private Material _material;
        private bool _visible;

        internal Material GetMaterial()
        {
            return _material;
        }

        internal IsoTile_Dll SetMaterial(Material value, IList<IIsoLayerMaterialModifier> modifiers)
        {
            // The previous copy is destroyed, so a caller must not keep a Material from
            // GetMaterial across this call.
            if(_material)
            {
                destroy_material();
            }
            // The hide flags keep the per-tile copy out of saved scenes and builds.
            _material = new Material(value)
                {
                    name = "__BLOCK_MATERIAL__",
                    hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild,
                };
            _material.SetTexture(ShaderProperty.MainTex, _texture);

            if(modifiers != null)
            {
                for(var i = 0; i < modifiers.Count; ++i)
                {
                    // Each modifier receives the previous modifier's result and may return another
                    // material, which then replaces the one kept here.
                    _material = modifiers[i].ModifyMaterial(this, _material);
                }
            }
            Invalidate(InvalidateType.Style);
            return this;
        }

        internal IsoTile_Dll SetColor(Color value)
        {
            // The colour is written straight to the material, so no redraw is needed; before
            // SetMaterial this does nothing.
            if(_material)
            {
                _material.SetColor(ShaderProperty.Color, value);
            }
            return this;
        }

        internal IsoTile_Dll SetVisible(bool value)
        {
            if(_visible != value)
            {
                _visible = value;
                Invalidate(InvalidateType.Visible);
            }
            return this;
        }

        public int col { get; private set; }

        public int row { get; private set; }

        public bool fullTransparent { get; private set; }

        private Coroutine _loadingProcess;
        private bool _readTextureImmediatorly;
        private Asset_Texture _asset;
        private bool _rendering;

        protected override void Draw()
        {
            if(IsInvalidate(InvalidateType.Mesh))
            {
                draw_mesh();
            }
            if(IsInvalidate(InvalidateType.Position))
            {
                update_position();
            }
            if(IsInvalidate(InvalidateType.Style))
            {
                draw_style();
                Invalidate(InvalidateType.Visible, false);
            }
            if(IsInvalidate(InvalidateType.Visible))
            {
                draw_visible();
            }
        }

        internal void StartRenderNow()
        {
            // The flag makes the next texture fetch use asset.Read instead of asset.Load;
            // read_assetbundle clears it after one such fetch.
            _readTextureImmediatorly = true;
            DrawNow();
        }

        private void draw_mesh()
        {
            if(_filter)
            {
                _filter.sharedMesh = _mesh;
            }
        }

        private void draw_style()
        {
            if(_material && _render)
            {
                _render.material = _material;
            }
        }

        private void draw_visible()
        {
            if(_material)
            {
                // _rendering keeps this outcome for read_assetbundle, which checks it when a load
                // finishes after the tile was hidden.
                var visible = this._rendering = _visible && !fullTransparent;
                if(_render)
                {
                    _render.enabled = visible;
                }
                if(visible)
                {
                    load_texture();
                }
                else
                {
                    // While a load is running the texture is left alone; the coroutine releases it
                    // on completion if _rendering is false by then.
                    if(_loadingProcess == null)
                    {
                        unload_texture();
                    }
                }
            }
        }

        private void unload_texture()
        {
            _material.SetTexture(ShaderProperty.MainTex, null);
            _texture = null;
            // Releases the asset read; MainTex is cleared first so the material does not point at
            // the released texture.
            find_asset()?.DestroyImmediate();
        }

        private void load_texture()
        {
            // At most one load runs at a time, and none starts while a texture is held.
            if(!_texture && _loadingProcess == null)
            {
                _loadingProcess = StartCoroutine(read_assetbundle());
            }
        }

        private IEnumerator read_assetbundle()
        {
            var asset = find_asset();
            IAssetTask<Texture> t;
            if(_readTextureImmediatorly)
            {
                t = asset.Read(AssetLife.SceneLife);
                while(!t.isDone)
                {
                    yield return null;
                }
                _texture = t.asset as Texture2D;
                _readTextureImmediatorly = false;
            }
            else
            {
                t = asset.Load(AssetLife.SceneLife);
                while(!t.isDone)
                {
                    yield return null;
                }
                _texture = t.asset as Texture2D;
            }
            try
            {
                // The tile may have been hidden or made fully transparent while loading; in that
                // case the asset is released and the material gets null.
                if(!_rendering)
                {
                    asset.DestroyImmediate();
                    _texture = null;
                }
                if(_material)
                {
                    _material.SetTexture(ShaderProperty.MainTex, _texture);
                }
            }
            finally
            {
                // Cleared in finally so that load_texture can start a new load even if the block
                // above throws.
                _loadingProcess = null;
            }
        }

        private void update_position()
        {
            var t = Vector3.zero;
            // Example: texture size (256, 256) at row 2, column 3 gives local position (768, 0,
            // 512).
            t.x = _textureSize.x * col;
            t.z = _textureSize.y * row;
            transform.localPosition = t;
        }

        private void destroy_material()
        {
            if(_material)
            {
                _material.SetTexture(ShaderProperty.MainTex, null);
                _material.SetTexture(ShaderProperty.BumpTex, null);
                DestroyImmediate(_material);
            }
        }

        private void stop_loading()
        {
            if(_loadingProcess != null)
            {
                StopCoroutine(_loadingProcess);
                _loadingProcess = null;
            }
        }

        protected void OnDestroy()
        {
            StopAllCoroutines();
            // A held texture or a running load both mean an asset read may be outstanding, so the
            // asset is released.
            if(_texture || _loadingProcess != null)
            {
                _texture = null;
                _loadingProcess = null;
                _asset?.DestroyImmediate();
            }
            destroy_material();
        }
    }
}
