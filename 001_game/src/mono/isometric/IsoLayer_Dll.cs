/*
 * Cuts a segmented sprite into a grid of tile objects under a generated container, all sharing one
 * quad mesh, and shows only the tiles near a view rectangle. Initialize finds the canvas and
 * container, then rebuilds the mesh and tiles when dirty, then shows tiles at once. Each Tick
 * recomputes which grid cells the area covers. Tiles within expendGrid cells of that range are
 * made visible. Shown tiles are tracked in _rendering and hidden only once they leave a wider
 * ring. In edit mode, Awake and OnValidate drive the rebuilds instead of Initialize.
 */
namespace game.mono.isometric {
    using System;
    using System.Collections.Generic;
    using pure.database;
    using pure.utils;
    using pure.utils.debug;
    using pure.utils.material;
    using pure.utils.memory;
    using pure.utils.mesh;
    using pure.utils.task;
    using UnityEngine;
    using Object = UnityEngine.Object;
    using System.Collections;
    using pure.assetdb;

    [ExecuteInEditMode]
    public abstract class IsoLayer_Dll : IsoGraphics {
        private IsoCanvas_Dll _canvas;
        [Range(0, 5)]
        public int expendGrid = 1;
        [Range(0, 5)]
        public int expendRemoveGrid = 2;
        private Mesh _mesh;
        private bool _dirty = true;
        [SerializeField] private Transform _container;
        /// <summary>
        /// Indexed by (row, col), with segY rows and segX columns; it is null until build_blocks
        /// runs.
        /// </summary>
        private Array2D<IsoTile_Dll> _tiles;
        private Shader _currentShader;
        private IntRange _range;
        /// <summary>
        /// Tiles currently made visible by add_inside; purge_outside hides and removes them.
        /// </summary>
        private HashSet<IsoTile_Dll> _rendering = new HashSet<IsoTile_Dll>();

        protected abstract IsoTile_Dll CreateBlock(int row, int col);

        public Transform container {
            get { return _container; }
        }

        /// <summary>
        /// Marks the layer dirty, so the next rebuild regenerates the mesh and tiles.
        /// _currentShader is reset to the base shader so shader changes are detected afterwards.
        /// </summary>
        private void ensure_canvas() {
            if (!_canvas) {
                _canvas = GetComponentInParent<IsoCanvas_Dll>();
            }

            if (!_container) {
                _container = new GameObject("__LAYER_CONTAINER__").transform;
                _container.SetParent(transform, false);
            }

            if (!material) {
                Debug.LogError("IsoLayer " + gameObject.scene.name + "." + name + " material lost");
            }

            _currentShader = material.shader;
            _dirty = true;
        }

        protected internal override void Initialize(Rect rect) {
            // In game mode the replacement shader is looked up again by name through Shader.Find.
            if (pure.assetdb.AssetUtils.isGameMode) {
                if (replaceShader) {
                    replaceShader = Shader.Find(replaceShader.name);
                }
            }

            ensure_canvas();
            rebuild();
            update_renderer(rect, true);
        }

        protected internal override void Tick(Rect area) {
            update_renderer(area, false);
        }

        public void Foreach(Action<IsoTile_Dll> call) {
            if (_tiles == null) return;
            foreach (var item in _tiles) {
                call(item);
            }
        }

        /// <summary>
        /// Scales x and z by 1/pixelPerUnits and keeps y at 1. Example: 100 pixels per unit gives a
        /// scale of (0.01, 1, 0.01). The finally block clears _dirty even when building throws, so
        /// no further rebuild happens until something marks the layer dirty again.
        /// </summary>
        private void rebuild() {
            if (_dirty) {
                if (_canvas) {
                    Vector3 scale = Vector3.one / _canvas.pixelPerUnits;
                    scale.y = 1;
                    transform.localScale = scale;
                }

                try {
                    create_mesh();
                    build_blocks();
                }
                finally {
                    _dirty = false;
                }
            }
        }

        private void create_mesh() {
            if (_mesh) {
                Object.DestroyImmediate(_mesh);
            }

            if (!texture) {
                GlobalLogger.Error(gameObject.scene.name + "." + gameObject.name + " texture lost");
                return;
            }

            _mesh = QuadGenerator.Generate(texture.segW, texture.segH, 8, 8, 2 * 0.001f);

            // Every modifier receives the mesh as generated (changed), and _mesh keeps only the
            // last modifier's result; with no modifiers _mesh stays the generated quad.
            using (var list = default(RecycleListVO<IIsoLayerMeshModifier>)) {
                var items = list.list;
                GetComponents(items);
                var changed = _mesh;
                for (var i = 0; i < items.Count; i++) {
                    _mesh = items[i].ModifyMesh(changed);
                }
            }
        }

        /// <summary>
        /// Returns early unless SelectShader now gives a different shader, for example when raw
        /// background rendering toggles. It then gives every tile a fresh temporary material. The
        /// temporary is destroyed once all tiles have been given it.
        /// </summary>
        private void adjust_tile_material() {
            var selectShader = this.SelectShader();
            if (selectShader == _currentShader) return;
            _currentShader = selectShader;
            var temp = new Material(material) {shader = selectShader};
            base.SetupMaterial(temp);
            using (var modifierList = default(RecycleListVO<IIsoLayerMaterialModifier>)) {
                GetComponents(modifierList.list);
                foreach (var tile in _tiles) {
                    tile.SetMaterial(temp, modifierList.list);
                }
            }
            Object.DestroyImmediate(temp);
            // SetupMaterial already wrote the current color into the new material, so a pending
            // color change is treated as applied.
            colordirty = false;
        }

        /// <summary>
        /// Tile (i, j) reads textures and fullTransparent at index i*segX + j, in row-major order.
        /// Example: with segX 3, tile (1, 2) uses index 5. A fullTransparent array shorter than the
        /// tile count counts the missing entries as false. A missing texture throws after the old
        /// tiles are cleared.
        /// </summary>
        private void build_blocks() {
            clear_containers();
            if (!texture) {
                throw new Exception("IsoLayer :" + gameObject.scene.name + "." + name + " texture lost");
            }

            _tiles = new Array2D<IsoTile_Dll>(texture.segY, texture.segX);
            var blockSize = new Vector2();
            blockSize = new Vector2(texture.segW, texture.segH);
            var selectShader = this._currentShader = SelectShader();
            var temp = new Material(material) {shader = selectShader};
            SetupMaterial(temp);
            var index = 0;
            var layer = gameObject.layer;

            using (var modifierList = default(RecycleListVO<IIsoLayerMaterialModifier>)) {
                var modifiers = modifierList.list;
                GetComponents(modifiers);
                for (var i = 0; i < _tiles.row; i++) {
                    for (var j = 0; j < _tiles.col; j++) {
                        var tile = CreateBlock(i, j);
                        var go = tile.gameObject;
                        // Generated tiles are kept out of saved scenes and builds; they are
                        // recreated from the sprite asset on each rebuild.
                        go.hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild;
                        go.layer = layer;
                        go.transform.SetParent(container, false);
                        go.transform.localEulerAngles = Vector3.zero;
                        tile.receiveShadow = receiveShadow;
                        tile.reflectionProbe = reflectionProbe;
                        tile.lightProbe = lightProbe;
                        tile.shadowCast = shadowCaster;

                        tile.initset_Position(i, j).initset_TextureSize(blockSize)
                            .initset_TextureURL(texture.textures[index]).initset_FullTransparent(
                                index < texture.fullTransparent.Length && texture.fullTransparent[index])
                            .initset_Mesh(_mesh)
                            .SetMaterial(temp, modifiers).Create();

                        // Outside play mode, visibility comes straight from alpha and
                        // transparency, and the tile is drawn at once instead of waiting for range
                        // tracking.
                        if (!Application.isPlaying) {
                            tile.SetVisible(color.a > 0 && !tile.fullTransparent);
                            tile.DrawNow();
                        }

                        index++;
                        _tiles.Set(i, j, tile);
                    }
                }
            }
            Object.DestroyImmediate(temp);
            colordirty = false;
        }

        /// <summary>
        /// Destroys children from last to first, so removing one child does not shift the indices
        /// still to be visited. Resetting _range makes the next update_renderer treat any range as
        /// new.
        /// </summary>
        private void clear_containers() {
            for (var i = container.childCount - 1; i >= 0; i--) {
                Object.DestroyImmediate(container.GetChild(i).gameObject);
            }

            _tiles = null;
            _rendering.Clear();
            _range = default(IntRange);
        }

        /// <summary>
        /// One scratch list shared by every layer for collecting tiles to remove; purge_outside
        /// always empties it afterwards.
        /// </summary>
        private static List<IsoTile_Dll> h_removes = new List<IsoTile_Dll>();

        /// <summary>
        /// Applies the same rule as SetupMaterial: basic queues for the base shader, replace queues
        /// otherwise.
        /// </summary>
        public RenderQueue GetRenderQueue() {
            return _currentShader == material.shader ? basic : replace;
        }

        protected void OnDestroy() {
            StopAllCoroutines();
            clear_containers();
            if (_mesh) {
                Object.DestroyImmediate(_mesh);
            }
        }

        /// <summary>
        /// Builds only outside play mode; in play mode the build happens when Initialize is called.
        /// </summary>
        protected virtual void Awake() {
            if (!Application.isPlaying) {
                ensure_canvas();
                this.rebuild();
            }
        }

        public override void UpdateMaterial() {
            _dirty = true;
            rebuild();
        }

        /// <summary>
        /// Waits one frame before rebuilding rather than doing it inside OnValidate. rebuild does
        /// nothing unless _dirty is set, but tile visibility is still refreshed from alpha and
        /// transparency.
        /// </summary>
        private IEnumerator reset() {
            yield return null;
            this.rebuild();
            if (_tiles == null) yield break;
            foreach (var tile in _tiles) {
                tile.SetVisible(!tile.fullTransparent && color.a > 0);
            }
        }

        /// <summary>
        /// In play mode an inspector change only flags the color, so the next Tick pushes it to
        /// every tile.
        /// </summary>
        protected void OnValidate() {
            if (!Application.isPlaying) {
                CoroutineTask.StartCoroutine(reset());
                return;
            }

            colordirty = true;
        }

        /// <summary>
        /// One segment spans segW/pixelPerUnits world units across and segH/pixelPerUnits*scalez
        /// deep. Example: 512 px at 100 px per unit is 5.12 units wide.
        /// </summary>
        private IntRange calc_range(Rect area) {
            float width = 1f / _canvas.pixelPerUnits;
            float areaWidth = texture.segW * width;
            float areaHeight = texture.segH * width * _canvas.scalez;

            return new IntRange().Calculator(area, transform.position, areaWidth, areaHeight);
        }

        /// <summary>
        /// Material and color are refreshed before the range check, so they still apply on frames
        /// where the visible cells have not changed.
        /// </summary>
        private void update_renderer(Rect area, bool instant) {
            if (!_canvas || _tiles == null) return;
            adjust_tile_material();

            if (colordirty) {
                colordirty = false;
                foreach (var tile in _tiles) {
                    tile.SetColor(color);
                }
            }

            IntRange range = calc_range(area);
            if (range.width() <= 0 || range.height() <= 0) return;
            // _range caches the unexpanded range, so the tile sets are touched only when the
            // covered cells change.
            if (_range == range) return;
            _range = range;
            range = range.Expend(expendGrid);
            purge_outside(range);
            // A nearly invisible layer still purges, so its tiles get hidden, but it adds none.
            if (color.a < 0.01f) return;
            add_inside(range, instant);
        }

        /// <summary>
        /// The removal ring is the shown range widened by at least one more cell, max(1,
        /// expendRemoveGrid - expendGrid). Example: the defaults 1 and 2 hide tiles more than 2
        /// cells outside the view. An alpha below 0.001 hides every tracked tile.
        /// </summary>
        private void purge_outside(IntRange range) {
            try {
                var expend = expendRemoveGrid - expendGrid;
                if (expend < 1) expend = 1;
                range = range.Expend(expend);

                foreach (var tile in _rendering) {
                    if (!range.InRange(tile.row, tile.col) || color.a < 0.001f) {
                        h_removes.Add(tile);
                        tile.SetVisible(false);
                    }
                }

                // Removal happens after the loop because a HashSet cannot be changed while it is
                // being enumerated.
                for (var i = 0; i < h_removes.Count; i++) {
                    _rendering.Remove(h_removes[i]);
                }
            }
            finally {
                h_removes.Clear();
            }
        }

        /// <summary>
        /// Clamps the range to the grid, then walks y as the row and x as the column. Null or fully
        /// transparent tiles are skipped. instant starts rendering at once, which Initialize uses.
        /// </summary>
        private void add_inside(IntRange range, bool instant) {
            range = range.Limite(_tiles.col, _tiles.row);

            for (var y = range.y; y < range.yMax; y++) {
                for (var x = range.x; x < range.xMax; x++) {
                    var tile = _tiles.Get(y, x);
                    if (!tile || tile.fullTransparent) continue;
                    tile.SetVisible(true);
                    if (instant) tile.StartRenderNow();
                    _rendering.Add(tile);
                }
            }
        }
    }
}
