using System.Collections.Generic;
using game.ai.entity;
using game.ai.firefx;
using game.cam;
using game.lua;
using game.manager;
using game.mono.fx;
using game.mono.isometric;
using game.mono.screen;
using game.scene;
using pure.assetdb;
using pure.ticker;
using pure.utils.fileTools;
using pure.utils.material;
using tests.game_ai;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using tests.pure;

namespace tests.game_rest
{
    [Collection("pure")]
    public class WorldTests
    {
        /// One frame as the engine runs it, the clock read first as TickerCenter reads it.
        static void Frame()
        {
            SystemTime.Update();
            Player.RunFrame(1);
        }

        // The weather of a scene, ticked by its scene ticker, picks a level by weight and
        // blends into it over its duration: the rain shows and the level's sound fades in
        [Fact]
        public void Weather_BlendsIntoThePickedLevel()
        {
            var clock = SystemTime.useUnityLocalTime;
            SystemTime.useUnityLocalTime = true;
            try
            {
                Frame(); // the clock past its start, as it is once the game runs
                var scene = new GameObject("scene");
                scene.AddComponent<global::mono.scene.SceneTicker>();
                var rain = new GameObject("rain");
                var sound = new GameObject("sound").AddComponent<AudioSource>();
                sound.loop = true;
                var go = new GameObject("weather");
                // The weather object stays inactive until its fields are set, so whatever runs on
                // activation sees them; it sits under the scene object that holds the SceneTicker.
                go.SetActive(false);
                go.transform.SetParent(scene.transform, false);
                var weather = go.AddComponent<global::mono.fx.WeatherManager>();
                weather.updateMode = WeatherManager_Dll.UpdateMode.RandomWeather;
                weather.cameraFollow = new Transform[0];
                weather.duration = 2;
                weather.audioSource = sound;
                weather.elements = new[] { new WeatherManager_Dll.Element { target = rain, alphas = new[] { 0f, 1f } } };
                // Level 0 has weight 0, so the weighted pick can only land on level 1, whose sound
                // and volume 0.8 the checks below expect.
                weather.levels = new[]
                {
                    new WeatherManager_Dll.Weather { weight = 0 },
                    new WeatherManager_Dll.Weather { weight = 1, sound = new AudioClip(), volumn = 0.8f },
                };
                go.SetActive(true);
                // The volume is checked on the AudioSource found on the weather object itself, not
                // on the source assigned to audioSource.
                var voice = go.GetComponent<AudioSource>();
                Assert.False(rain.activeSelf);

                // Each frame is one second and the duration is 2, so the volume follows 0.8 ×
                // elapsed / 2. It is 0 on the frame that picks the level and 0.4 one frame later,
                // and it reaches 0.8 after two more frames and stays there.
                Frame();
                Assert.Equal(1, weather.currentIndex);
                Assert.Equal(0f, voice.volume);
                Frame();
                Assert.True(rain.activeSelf);
                Assert.Equal(0.4f, voice.volume, 3);
                Assert.True(voice.isPlaying);
                Frame();
                Frame();
                Assert.Equal(0.8f, voice.volume, 3);
            }
            finally
            {
                SystemTime.useUnityLocalTime = clock;
            }
        }

        // post effects: a skill's radial blur, cast while the scene camera has none, puts one on
        // the camera at the blur's strength
        [Fact]
        public void SkillRadialBlur_PutsABlurOnTheCamera()
        {
            const int ROOT = -471336310, BLUR = 9312;
            // The reader takes the blur node's strength as one float, the same float the tree
            // bytes below write.
            GameAiTrees.Register<FireFxAct_RadialBlur>(BLUR, (ba, n) => n.blur = ba.ReadFloat());
            var main = SceneCenter.mainCamera;
            // A fresh camera with no blur component replaces the scene camera, so any blur found
            // afterwards must come from the skill.
            var cam = SceneCenter.mainCamera = new GameObject("camera").AddComponent<Camera>();
            GameAiWorld.CreateNpc(0x7711, Vector3.zero, Relation.Ally);
            try
            {
                // The tree is a root with one child, the blur node, which has no children and
                // carries strength 0.04.
                GameAiTrees.WithTreeAsset("fx_blur", GameAiTrees.Bytes(GameAiTrees.N(ROOT, 1), GameAiTrees.N(BLUR, 0, f => f.WriteFloat(0.04f))), () =>
                {
                    BridgeCallEntity.ForceSkill(0x7711, new GameAiSkillTests.Skill { fxlist = new List<string> { "fx_blur" } });
                    // Four frames 0.1 s apart give the skill time to cast its fx before the camera
                    // is checked.
                    for (var i = 1; i < 5; i++) GameAiWorld.Frame(i * 0.1);
                });
                var blur = cam.GetComponent<PostFx_RadiaBlur_Dll>();
                Assert.True(blur && blur.enabled);
                Assert.Equal(0.04f, blur.lerpFactor);
            }
            finally
            {
                BridgeCallEntity.Dispose(0x7711);
                SceneCenter.mainCamera = main;
            }
        }

        class CamSetting : IsoCameraSetting_Dll { }
        /// <summary>
        /// The subclass exposes the protected OnPreRender so the test can call it directly.
        /// </summary>
        class Queue : IsoRenderQueue_Dll { public void PreRender() => OnPreRender(); }

        // isometric layers: the raw background keeps its layers off the main camera again when the
        // quality level drops below it and rises back
        [Fact]
        public void IsoRawBackground_StripsItsLayersAgainAfterAQualityDip()
        {
            var level = SceneManager.qualityLevel;
            try
            {
                var go = new GameObject("iso");
                go.SetActive(false);
                var cam = go.AddComponent<Camera>();
                go.AddComponent<CamSetting>();
                var queue = go.AddComponent<Queue>();
                queue.method = RenderReplaceMethod.RawBackground;
                go.SetActive(true);
                // The first call runs at the saved quality level. At level 0 the mask becomes -1,
                // with every layer shown. Back at level 3 the mask again clears the raw
                // background's bit, 0x800.
                queue.PreRender();
                SceneManager.qualityLevel = 0;
                queue.PreRender();
                Assert.Equal(-1, cam.cullingMask);
                SceneManager.qualityLevel = 3;
                queue.PreRender();
                Assert.Equal(~0x800, cam.cullingMask);
            }
            finally
            {
                SceneManager.qualityLevel = level;
            }
        }

        /// <summary>
        /// The subclass exposes the protected Initialize, which the test calls with a default
        /// argument.
        /// </summary>
        class Strip : IsoScroll_Dll { public void Init() => Initialize(default); }
        class Sprite : SegmentSprite_Dll { }

        // isometric layers: a scrolling strip shows the texture its sprite names
        [Fact]
        public void IsoScroll_ShowsItsTexture()
        {
            var tex = new Texture2D(50, 50) { name = "strip" };
            var db = new AssetDB();
            PureAssetTests.AddBundle(db, "iso.ab", tex);
            // The catalogue maps the path the sprite names to the bundle that holds the texture,
            // and the check reads the texture's name back from the material.
            db.Add(AssetType.Texture, new Asset_Texture { file = "iso/strip.png", bundleName = "iso.ab" });
            PureAssetTests.WithCatalogue(db, () =>
            {
                var go = new GameObject("strip");
                go.AddComponent<MeshFilter>();
                var renderer = go.AddComponent<MeshRenderer>();
                var strip = go.AddComponent<Strip>();
                strip.material = new Material(Shader.Find("Standard"));
                strip.texture = new Sprite();
                strip.texture.width = strip.texture.height = 50;
                strip.texture.textures = new[] { "iso/strip.png" };
                strip.Init();
                Assert.Equal("strip", renderer.sharedMaterial.GetTexture(ShaderProperty.MainTex)?.name);
            });
        }
    }
}
