/*
 * Stores a keyed list of sprites and looks them up by key or by index. Each SpriteInfo lazily
 * computes and caches the four normalized texture coordinates of its sprite. The collection's
 * textures are read from the first entry only. Disabling the asset drops every cached UV set, so
 * each one is rebuilt on its next access.
 */
using UnityEngine;

namespace pure.ui {
    public abstract class SpriteCollection_Dll : ScriptableObject {
        /// <summary>
        /// Starts as an empty array rather than null, so the Length checks in the accessors also
        /// work on a fresh asset.
        /// </summary>
        public SpriteInfo[] sprites = new SpriteInfo[0];
        public int          frameRate;

        public Texture2D mainTexture {
            get {
                if (sprites.Length == 0) {
                    return null;
                }
                return sprites[0].sprite.texture;
            }
        }

        public Texture2D alphaTexture {
            get {
                if (sprites.Length == 0) {
                    return null;
                }
                return sprites[0].sprite.associatedAlphaSplitTexture;
            }
        }


        /// <summary>
        /// Scans linearly for an exact key match. With duplicate keys the first entry wins, and a
        /// miss sets info to null and returns false.
        /// </summary>
        public bool TryGetInfo(string key, out SpriteInfo info) {
            for (int i = 0; i < sprites.Length; i++) {
                if (sprites[i].key == key) {
                    info = sprites[i];
                    return true;
                }
            }

            info = null;
            return false;
        }

        /// <summary>
        /// Out-of-range indices, negatives included, return null instead of throwing.
        /// </summary>
        public SpriteInfo GetInfoByIndex(int index) {
            if (index >= 0 && index < sprites.Length) {
                return sprites[index];
            }

            return null;
        }
        protected void OnDisable() {
            for (int i = 0; i < sprites.Length; i++) {
                sprites[i].Clear();
            }
        }
    }

    [System.Serializable]
    public class SpriteInfo {
        public string  key = string.Empty;
        public Sprite  sprite;
        public Rect    rect;
        [System.NonSerialized]
        Vector2[] _uvData;
        Texture2D _runtimeTexture;
        public Vector2[] uv {
            get {
                // Outside play mode the cache is discarded on every read, so edits to the sprite
                // show up immediately.
                if (!Application.isPlaying) {
                    _uvData = null;
                }
                UpdateUV();
                return _uvData;
            }
        }
        public static void CalcSpriteUV(Sprite spr, Vector2[] uv) {
            var tex = spr.texture;
            calc_sprite_uv(tex.width, tex.height, spr.textureRect, uv);
        }
        /// <summary>
        /// Divides the pixel rect by the texture size, then emits the corners in the order
        /// top-left, top-right, bottom-right, bottom-left. Example: a 256x128 texture with rect
        /// (64,32,32,32) gives (0.25,0.5), (0.375,0.5), (0.375,0.25), (0.25,0.25).
        /// </summary>
        static void calc_sprite_uv(float tw, float th, Rect rect, Vector2[] uv) {
            rect.x      = rect.x / tw;
            rect.y      = rect.y / th;
            rect.width  = rect.width / tw;
            rect.height = rect.height / th;
            uv[0] = new Vector2(rect.x,   rect.yMax);
            uv[1] = new Vector2(rect.xMax, rect.yMax);
            uv[2] = new Vector2(rect.xMax, rect.y);
            uv[3] = new Vector2(rect.x,    rect.y);
        }
        static Vector2[] calc_sprite_uv(Sprite spr) {
            var uv = new Vector2[4];
            CalcSpriteUV(spr, uv);
            return uv;
        }

        void UpdateUV() {
            // A changed texture invalidates the cache even in play mode.
            if (_runtimeTexture != sprite.texture) {
                _runtimeTexture =  sprite.texture;
                _uvData         =  null;
            }

            if (_uvData == null) {
                _uvData = calc_sprite_uv(sprite);
            }
        }

        internal void Clear() {
            _uvData = null;
        }
    }
}
