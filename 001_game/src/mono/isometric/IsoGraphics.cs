/*
 * Holds the shared render settings for an isometric layer: color, render queues, blending, cutoff,
 * transparency, shadow and probe options, and a replacement shader. Subclasses build their
 * materials through SelectShader and then SetupMaterial. SelectShader swaps in the replacement
 * shader only when the main camera is doing raw background rendering. SetupMaterial then picks the
 * queue pair that matches the chosen shader. Initialize and Tick receive the visible area from the
 * caller. The color setter raises colordirty, and subclasses clear it once the new color is
 * applied.
 */
namespace game.mono.isometric {
    using cam;
    using manager;
    using scene;
    using pure.database;
    using pure.utils;
    using pure.utils.material;
    using pure.utils.mesh;
    using pure.utils.task;
    using System;
    using UnityEngine;
    using UnityEngine.Rendering;
    using pure.utils.debug;

    public abstract class IsoGraphics : MonoBehaviour {
        [SerializeField] private Color _color = Color.white;
        public SegmentSprite_Dll texture;
        public RenderQueue basic;
        /// <summary>
        /// Queue pair used whenever the material's shader is not the base material's shader,
        /// meaning the replacement shader was selected.
        /// </summary>
        public RenderQueue replace = new RenderQueue(2100, 2120);
        public LightProbeUsage lightProbe = LightProbeUsage.BlendProbes;
        public ReflectionProbeUsage reflectionProbe = ReflectionProbeUsage.BlendProbes;
        public BlockType blockType;
        public bool transparent;
        public bool receiveShadow = false;
        public ShadowCastingMode shadowCaster;
        public float cutThreshold = 0.5f;
        public bool cutoff;
        public Shader replaceShader;
        public BlendMode src = BlendMode.SrcAlpha;
        public BlendMode dst = BlendMode.OneMinusSrcAlpha;
        public Material material;
        protected bool colordirty = false;

        public Color color {
            get { return _color; }
            set {
                if (_color != value) {
                    _color = value;
                    colordirty = true;
                }
            }
        }

        protected internal abstract void Initialize(Rect area);

        protected internal abstract void Tick(Rect area);

        public static bool hasReplaceRenderQueue {
            get {
                Camera cam = SceneCenter.mainCamera;
                if (!cam) return false;
                var comp = cam.GetComponent<IsoRenderQueue_Dll>();
                return comp && comp.rawTextureRendering;
            }
        }

        /// <summary>
        /// Returns the base material's shader in edit mode, or when no raw background rendering is
        /// active. Otherwise only Background blocks use replaceShader, if one is assigned. Water
        /// and SkyBox keep the base shader, and any other enum value throws.
        /// </summary>
        protected Shader SelectShader() {
            Shader selectShader = this.material.shader;
            if (!Application.isPlaying) return selectShader;
            if (!hasReplaceRenderQueue) return selectShader;

            switch (blockType) {
                case BlockType.Background:
                    return replaceShader ?? selectShader;
                case BlockType.Water:
                case BlockType.SkyBox:
                    return selectShader;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected void SetupMaterial(Material temp) {
            temp.SetColor(ShaderProperty.Color, color);
            temp.SetInt(ShaderProperty.Source, (int) this.src);
            temp.SetInt(ShaderProperty.Dest, (int) this.dst);
            // Compares shaders to tell whether SelectShader chose the replacement, which decides
            // between the basic and replace queues.
            RenderQueue queue = temp.shader == material.shader ? basic : replace;
            // The transparent queue is used only when both conditions hold. Example: with the
            // default replace pair, transparent set and alpha 0.5 give 2120, while alpha 1 gives
            // 2100.
            int renderQueue = this._color.a < 1 && transparent ? queue.transparent : queue.opaque;
            temp.renderQueue = renderQueue;

            // The cutoff threshold is set only when the CUT_OFF keyword is enabled, so a disabled
            // cutoff leaves the threshold untouched.
            if (cutoff) {
                temp.SetFloat(ShaderProperty.CutThreshold, cutThreshold);
                temp.EnableKeyword("CUT_OFF");
            }
            else {
                temp.DisableKeyword("CUT_OFF");
            }

            if (transparent) {
                temp.EnableKeyword("TRANSPARENT");
            }
            else {
                temp.DisableKeyword("TRANSPARENT");
            }
        }

        public virtual void UpdateMaterial() { }

        [Serializable]
        public struct RenderQueue {
            public int opaque;
            public int transparent;

            public RenderQueue(int opq, int trans) {
                opaque = opq;
                transparent = trans;
            }
        }

        public enum BlockType {
            Background,
            Water,
            SkyBox
        }
    }
}
