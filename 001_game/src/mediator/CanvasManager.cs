/*
 * Keeps static references to the canvas layer groups built from a settings component, plus the UI
 * camera, UI root and a shared UI audio source. Init must run first, because UpdateLayer returns
 * early until the groups exist. UpdateLayer walks every non-scene group and switches layers off up
 * to a blocker. The TryWorldToUI overloads choose a camera-aware projection when the layer has a
 * camera, and otherwise use the scene's main camera.
 */
using pure.ui;
using pure.utils.debug;
using pure.utils.mathTools;
using game.manager;
using pure.utils;
using game.ui;
using UnityEngine;
using UnityEngine.UI;
using XLua;

namespace game.mediator
{
    public static class CanvasManager
    {
        static Layer s_debug_layer;
        public static AudioSource uiAudioSource {get; private set; }

        public static Layer debugUILayer
        {
            get
            { return s_debug_layer; }
            set
            {
                s_debug_layer = value;
                // Setting this also replaces uiRoot, which becomes null for a null value. When a
                // rect exists, it also replaces uiAudioSource with whatever AudioSource sits on
                // that rect, which may be none.
                uiRoot = value?.rect;
                if (uiRoot!=null)
                {
                    uiAudioSource = uiRoot.GetComponent<AudioSource>();
                }
            }
        }

        public static LayerGroup sceneGroup { get; private set; }

        public static LayerGroup uiGroup { get; private set; }
        public static LayerGroup spaceGroup { get; private set; }

        public static Camera uiCamera { get; private set; }

        public static RectTransform uiRoot { get; private set; }

        public static bool inited { get; private set; }
        static LayerGroup[] groups;

        public static void Init(LayerSetting_Dll setting)
        {
            // Later calls are ignored, so a different setting passed afterwards has no effect.
            if (inited) return;
            inited = true;
            groups = new LayerGroup[setting.canvas.Length];
            // An audio source already taken from debugUILayer is kept; only when there is none is
            // the one on the settings component used.
            if (!uiAudioSource)
            {
                uiAudioSource = setting.GetComponent<AudioSource>();
            }
            for (var i = 0; i < groups.Length; i++)
            {
                Canvas canvas = setting.canvas[i];
                // Each group gets the id (i + 1) << 24, for example 16777216 for index 0 and
                // 33554432 for index 1. Only the canvas named Group_Scene is flagged as scene UI.
                groups[i] = new LayerGroup(i, canvas.transform, (i + 1) << 24, canvas.name == "Group_Scene");
                // Groups with any other name stay in groups for UpdateLayer but get no named
                // property.
                switch (groups[i].name)
                {
                    case "Group_Scene":
                        sceneGroup = groups[i];
                        break;
                    case "Group_UI":
                        uiGroup = groups[i];
                        break;
                    case "Group_Space":
                        spaceGroup = groups[i];
                        break;
                }
            }
            // A group named Group_UI must exist, or uiGroup is null here. This also overwrites any
            // uiRoot set earlier through debugUILayer.
            uiCamera = uiGroup.camera;
            uiRoot = uiGroup.rect;
        }

        public static void UpdateLayer(Layer blocker)
        {
            if (groups == null)
                return;
            // With a null blocker everything is enabled. Otherwise layers stay disabled until the
            // blocker is met in child order, and the blocker and everything after it are enabled,
            // carrying across groups. Example: group A holds a1 and a2, group B holds b1, and the
            // blocker is a2. Then a1 is off, a2 is on, A is on and b1 is on.
            bool enable = blocker == null;
            for (int j = 0, k = groups.Length; j < k; j++)
            {
                LayerGroup layerGroup = groups[j];
                // Scene UI groups are skipped entirely and keep whatever enabled state they had.
                if (layerGroup.isSceneUI) continue;
                for (int l = 0, m = layerGroup.numChildren; l < m; l++)
                {
                    Layer layer = layerGroup.GetChildAt(l);
                    if (ReferenceEquals(layer, blocker))
                    {
                        enable = true;
                    }
                    if (layer == null)
                    {
                        // A missing child is logged and skipped without changing the running
                        // enable flag.
                        GlobalLogger.Error($"{l} at {layerGroup.name} lost");
                        continue;
                    }
                    layer.enabled = enable;
                }
                // A group takes the flag as it stands after its last child, so it is switched off
                // only when the blocker lies in a later group.
                layerGroup.enabled = enable;
            }
        }

        public static void PlaySound(AudioSource src)
        {
            // Nothing plays without a source or a clip. When the shared uiAudioSource exists, the
            // clip is copied onto it and played there, so a new sound replaces the one playing;
            // otherwise src plays itself.
            if (src && src.clip)
            {
                if (uiAudioSource)
                {
                    uiAudioSource.clip = src.clip;
                    uiAudioSource.Play();
                }
                else
                {
                    src.Play();
                }
            }
        }

        public static bool TryWorldToUI(Vector3 postion, Camera worldCam, Layer layer, out Vector2 anchor)
        {
            // A layer without a camera uses the projection overload that takes no UI camera.
            if (!layer.camera)
            {
                return VectorMath.TryWorldToUI(postion, worldCam, layer.rect, out anchor);
            }
            return VectorMath.TryWorldToUI(postion, worldCam, layer.rect,
                layer.camera, out anchor);
        }

        public static bool TryWorldToUI(Vector3 postion, Layer layer, out Vector2 anchor)
        {
            if (!layer.camera)
            {
                return TryWorldToUI(postion, layer.rect, out anchor);
            }
            return TryWorldToUI(postion, layer.rect,
                layer.camera, out anchor);
        }

        public static bool TryWorldToUI(Vector3 position, RectTransform rect,
            out Vector2 anchor)
        {
            // The world camera is SceneCenter.mainCamera, falling back to Camera.main when that is
            // null.
            var worldCam = SceneCenter.mainCamera ?? Camera.main;
            return VectorMath.TryWorldToUI(position, worldCam, rect, out anchor);
        }

        public static bool TryWorldToUI(Vector3 position, RectTransform rect,
            Camera uiCam, out Vector2 anchor)
        {
            var worldCam = SceneCenter.mainCamera ?? Camera.main;
            return VectorMath.TryWorldToUI(position, worldCam, rect, uiCam, out anchor);
        }
    }
}
