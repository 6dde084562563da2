/*
 * Builds a quad mesh that spells a string with sprites from a SpriteCollection_Dll, and can play
 * the GameObject's legacy animation clip. PopupMesh splits the text into symbols with
 * GetNextSymbol, looks each symbol up in the collection, lays the sprites it finds out left to
 * right, and appends positions, UVs, colors and triangles to the SceneVertexHelper. Every vertex
 * sits at the object's world origin, while the centered, scaled corner offsets go into the second
 * UV channel. Changing the text or the collection marks the vertices dirty so the mesh is rebuilt.
 * Play runs DoAnimation as a coroutine that keeps isPlaying true until one pass of the clip ends.
 */
using System.Collections;
using System.Text;
using pure.utils.debug;
using pure.utils.memory;
using pure.utils.mathTools;
using UnityEngine;

namespace pure.ui {
    [RequireComponent(typeof(Animation))]
    public abstract class Text3D_Dll : SceneGraphic {
        [SerializeField]
        private SpriteCollection_Dll _spriteCollection;
        [SerializeField]
        string _text = "123";
        /// <summary>
        /// Scale factor: glyph pixel sizes are multiplied by 0.001 * _size, so 100 gives one unit
        /// per ten pixels.
        /// </summary>
        [SerializeField]
        [Range(1, 1000)]
        float _size = 100;
        [SerializeField]
        Color _color = Color.white;
        public override Texture2D mainTexture {
            get {
                if (!_spriteCollection) {
                    return null;
                }
                return _spriteCollection.mainTexture;
            }
        }

        public override Texture2D alphaTexture {
            get {
                if (!_spriteCollection) {
                    return null;
                }
                return _spriteCollection.alphaTexture;
            }
        }

        public SpriteCollection_Dll spriteCollection {
            get => _spriteCollection;
            set {
                // Only a real change marks the vertices dirty, which avoids needless mesh
                // rebuilds.
                if (_spriteCollection != value) {
                    _spriteCollection = value;
                    SetVertexDirty();
                }
            }
        }

        public string text {
            get => _text;
            set {
                // Same rule as the collection setter: an unchanged string triggers no rebuild.
                if (_text != value) {
                    _text = value;
                    SetVertexDirty();
                }
            }
        }

        public bool isPlaying { get; private set; }
        Animation    _anim;
        AnimationClip _clip;
        /// <summary>
        /// The Animation and its default clip are cached once. The clip is flagged legacy because
        /// the legacy Animation component plays only legacy clips.
        /// </summary>
        protected override void OnEnable() {
            if (!_anim) {
                _anim      = GetComponent<Animation>();
                _clip      = _anim.clip;
                if (_clip) {
                    _clip.legacy = true;
                }
            }

            base.OnEnable();
        }

        /// <summary>
        /// Each call starts a separate coroutine, and overlapping runs all write the same isPlaying
        /// flag.
        /// </summary>
        public void Play() {
            StartCoroutine(DoAnimation());
        }
        public IEnumerator DoAnimation() {
            isPlaying = false;
            if (!_anim) {
                yield break;
            }
            _anim.Play();
            _clip.wrapMode = WrapMode.Loop;
            var state = _anim[_clip.name];
            if (state == null) {
                GlobalLogger.Log("no state");
                yield break;
            }
            // normalizedTime can still be 0 on the first frames after Play, so the end test
            // applies only once progress above 0 has been seen. After that, the loop ends when
            // progress passes 0.99 or returns to 0.
            bool started = false;
            while (true) {
                isPlaying  = true;
                var process = state.normalizedTime;
                if (process > 0) {
                    started = true;
                }
                if (started && (process > 0.99 || process.Equals(0))) {
                    break;
                }

                yield return null;
            }

            isPlaying = false;
        }
        /// <summary>
        /// A shared scratch buffer for GetNextSymbol, cleared at the start of each call.
        /// </summary>
        static StringBuilder builder = new StringBuilder();
        public override void PopupMesh(SceneVertexHelper toFill) {
            if (string.IsNullOrEmpty(_text) || !_spriteCollection) {
                return;
            }
            using (var vo = new RecycleListVO<SpriteInfo>()) {
                int                 index    = 0;
                var                 sprs     = vo.list;
                // Symbols missing from the collection are skipped, so they take up no space in the
                // layout.
                while (GetNextSymbol(_text, ref index, out var symbol)) {
                    if (_spriteCollection.TryGetInfo(symbol, out SpriteInfo spr)) {
                        sprs.Add(spr);
                    }
                }

                int count = sprs.Count;

                var vertices      = new Vector3[count * 4];
                var uvs           = new Vector2[count * 4];
                var positions     = new Vector2[count * 4];
                var colors        = new Color[count * 4];
                var triangles = new int[count * 6];

                var range = Rect.zero;
                // Triangle indices are offset by the vertex count already in toFill, so they point
                // at the vertices appended below.
                int ptrPos        = toFill.numVertics;
                var pos = transform.localToWorldMatrix.MultiplyPoint(Vector3.zero);

                // All four corners of every quad share the object's world-space origin. The real
                // corner layout is carried in positions, which is passed as UV2.
                for (int i = 0; i < vertices.Length; i++) {
                    vertices[i] = pos;
                }

                for (int i = 0; i < count; i++) {
                    var spr = sprs[i];
                    // Each sprite keeps its own rect size but is moved to the right edge of the
                    // range covered so far, with its bottom at 0, so all glyphs sit on one
                    // baseline.
                    var rec = spr.rect;
                    rec.x = range.xMax;
                    rec.y = 0;
                    range = RectMath2F.Union(rec, range);
                    var uv       = spr.uv;
                    int subPtrV4 = i * 4;
                    // The corner order matches the UV order of SpriteInfo. After the y flip below,
                    // corner 0 is top-left, 1 is top-right, 2 is bottom-right and 3 is
                    // bottom-left.
                    positions[subPtrV4]     = new Vector3(rec.x, rec.y);
                    positions[subPtrV4 + 1] = new Vector3(rec.xMax, rec.y);
                    positions[subPtrV4 + 2] = new Vector3(rec.xMax, rec.yMax);
                    positions[subPtrV4 + 3] = new Vector3(rec.x, rec.yMax);
                    uvs[subPtrV4]           = uv[0];
                    uvs[subPtrV4 + 1]       = uv[1];
                    uvs[subPtrV4 + 2]       = uv[2];
                    uvs[subPtrV4 + 3]       = uv[3];

                    colors[subPtrV4]     = _color;
                    colors[subPtrV4 + 1] = _color;
                    colors[subPtrV4 + 2] = _color;
                    colors[subPtrV4 + 3] = _color;
                    int subPtrIndices = i * 6;
                    // Two triangles per quad, made from local corners (0,1,2) and (0,2,3).
                    triangles[subPtrIndices]     = subPtrV4 + ptrPos;
                    triangles[subPtrIndices + 1] = subPtrV4 + 1 + ptrPos;
                    triangles[subPtrIndices + 2] = subPtrV4 + 2 + ptrPos;
                    triangles[subPtrIndices + 3] = subPtrV4 + ptrPos;
                    triangles[subPtrIndices + 4] = subPtrV4 + 2 + ptrPos;
                    triangles[subPtrIndices + 5] = subPtrV4 + 3 + ptrPos;
                }

                // Centers the text on the origin, flips y and scales. Example: with center (25,20)
                // and _size 100, the corner (0,0) becomes (-2.5, 2.0).
                Vector3 center = range.center;
                for (int i = 0; i < count * 4; i++) {
                    positions[i].y = (-positions[i].y + center.y) * 0.001f * _size;
                    positions[i].x = (positions[i].x - center.x) * 0.001f * _size;
                }

                toFill.AddPosition(vertices);
                toFill.AddUVs(uvs);
                toFill.AddUVs2(positions);
                toFill.AddColors(colors);
                toFill.AddTriangle(triangles);
            }
        }

        /// <summary>
        /// Reads one symbol starting at ptr and advances ptr past it. A plain character outside
        /// brackets is a symbol on its own. Text inside [...] forms one multi-character key with
        /// the inner brackets dropped, so "[a[b]c]" yields "abc". Returns false at the end of the
        /// string, which discards the contents of an unclosed bracket.
        /// </summary>
        static bool GetNextSymbol(string str, ref int ptr, out string symbol) {
            builder.Length = 0;
            int tags = 0;
            while (ptr < str.Length) {
                var c = str[ptr++];
                switch (c) {
                    case '[':
                        tags++;
                        break;
                    case ']':
                        tags--;
                        if (tags == 0) {
                            symbol = builder.ToString();
                            return true;
                        }

                        break;
                    default:
                        if (tags == 0) {
                            symbol = c.ToString();
                            return true;
                        }

                        builder.Append(c);
                        break;
                }
            }

            symbol = string.Empty;
            return false;
        }
    }
}
