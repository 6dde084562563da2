using System.Collections.Generic;
using game.mono.fow.core;
using UnityEngine;

namespace game.mono.fow
{
    /// <summary>
    /// The fog of war of the scene: a grid of width by height cells over the ground from the world
    /// origin to mapSize (x, z). A cell once seen by an explorer stays open. An explorer sees the
    /// cells whose centre lies within its radius, unless a cell that blocks sight (FowUtils) lies
    /// between; the blocking cell itself is seen. The open areas are open from the start.
    /// The grid is shown as the global texture pure_FowTexture (alpha 0 open, 1 fogged).
    /// While enabled the effect is the scene's one; explorers may come before it and are seen
    /// when it comes.
    /// </summary>
    [DisallowMultipleComponent]
    public abstract class FowEffect_Dll : MonoBehaviour
    {
        public const string TEXTURE = "pure_FowTexture";

        public Vector2 mapSize = new Vector2(512, 512);
        public int width = 128;
        public int height = 128;

        /// <summary>
        /// Ground higher than this blocks sight.
        /// </summary>
        public float heightRange = 1f;

        public FowOpenArea_Dll[] openAreas = new FowOpenArea_Dll[0];

        private static FowEffect_Dll s_current;
        private static readonly List<FowFieldData> s_fields = new List<FowFieldData>();

        private bool[] _open;
        private IFowMapData _map;
        private Texture2D _texture;

        private float cell_width => mapSize.x / width;
        private float cell_height => mapSize.y / height;

        /// <summary>
        /// The cell under the position, clamped into the grid; (0, 0) without an effect.
        /// </summary>
        public static FowMapPos WorldPositionToFOW(Vector3 position)
        {
            var eff = s_current;
            if (!eff || eff.width <= 0 || eff.height <= 0) return default;
            return new FowMapPos(
                Mathf.Clamp(Mathf.FloorToInt(position.x / eff.cell_width), 0, eff.width - 1),
                Mathf.Clamp(Mathf.FloorToInt(position.z / eff.cell_height), 0, eff.height - 1));
        }

        /// <summary>
        /// Keeps the explorer and opens what it sees from its position now.
        /// </summary>
        public static void Explore(FowFieldData data)
        {
            if (data == null) return;
            if (!s_fields.Contains(data)) s_fields.Add(data);
            if (s_current) s_current.explore(data, true);
        }

        public static void ReleaseFOWFieldData(FowFieldData data)
        {
            s_fields.Remove(data);
        }

        public void GetSize(out FowMapSize size, out Vector2 mapSizeVector2, out float heightRange)
        {
            size = new FowMapSize { w = width, h = height };
            mapSizeVector2 = mapSize;
            heightRange = this.heightRange;
        }

        protected void OnEnable()
        {
            if (width <= 0 || height <= 0) return;
            s_current = this;
            if (_open == null || _open.Length != width * height)
            {
                _open = new bool[width * height];
                _map = new FowMapData(width, height);
                _map.GenerateMapData(0, 0, cell_width, cell_height, heightRange);
                _texture = new Texture2D(width, height, TextureFormat.Alpha8, false) { name = "fow" };
                foreach (var area in openAreas)
                {
                    if (!area || area.data == null) continue;
                    foreach (var index in area.data)
                        if (index >= 0 && index < _open.Length)
                            _open[index] = true;
                }
            }

            foreach (var data in s_fields) explore(data, false);
            upload();
        }

        protected void OnDisable()
        {
            if (s_current == this) s_current = null;
        }

        private void explore(FowFieldData data, bool apply)
        {
            var from = WorldPositionToFOW(data.position);
            var r = data.radius;
            int x0 = Mathf.Max(0, Mathf.FloorToInt((data.position.x - r) / cell_width)),
                x1 = Mathf.Min(width - 1, Mathf.FloorToInt((data.position.x + r) / cell_width)),
                y0 = Mathf.Max(0, Mathf.FloorToInt((data.position.z - r) / cell_height)),
                y1 = Mathf.Min(height - 1, Mathf.FloorToInt((data.position.z + r) / cell_height));
            var changed = false;
            for (var x = x0; x <= x1; x++)
            {
                for (var y = y0; y <= y1; y++)
                {
                    var index = y * width + x;
                    if (_open[index]) continue;
                    float dx = (x + 0.5f) * cell_width - data.position.x, dz = (y + 0.5f) * cell_height - data.position.z;
                    if (dx * dx + dz * dz > r * r || !in_sight(from.x, from.y, x, y)) continue;
                    _open[index] = true;
                    changed = true;
                }
            }

            if (changed && apply) upload();
        }

        /// <summary>
        /// No cell that blocks sight on the straight line between the two cells, ends excluded.
        /// </summary>
        private bool in_sight(int ax, int ay, int bx, int by)
        {
            var steps = Mathf.Max(Mathf.Abs(bx - ax), Mathf.Abs(by - ay));
            for (var i = 1; i < steps; i++)
            {
                var t = (float) i / steps;
                var x = Mathf.RoundToInt(ax + (bx - ax) * t);
                var y = Mathf.RoundToInt(ay + (by - ay) * t);
                if (_map[x, y]) return false;
            }

            return true;
        }

        private void upload()
        {
            var pixels = new Color[_open.Length];
            for (var i = 0; i < pixels.Length; i++) pixels[i] = new Color(0, 0, 0, _open[i] ? 0 : 1);
            _texture.SetPixels(pixels);
            _texture.Apply();
            Shader.SetGlobalTexture(TEXTURE, _texture);
        }
    }
}
