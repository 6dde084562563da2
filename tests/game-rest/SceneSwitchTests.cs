using System;
using System.Collections.Generic;
using game.scene;
using pure.assetdb;
using pure.cpp;
using pure.refactor.serialize;
using pure.stateMachine.machine;
using pure.ticker;
using tests.game_ai;
using Xunit;
using HashCode = pure.utils.mathTools.HashCode;

namespace tests.game_rest
{
    [Collection("pure")]
    public class SceneSwitchTests
    {
        const int DISPOSE_PREV = 1753806744, LOADED = -1240701347, START = 254505149, LAST = -1183834121, FINAL = 1321589169;
        const int ON_PARAM = 1409768428;

        class Data : ISceneData
        {
            public long id { get; set; }
            public int placeId { get; set; }
            public int sceneType => 0;
            public string file => "scene" + placeId;
            public string extraFile => null;
            public string machine { get; set; } = "scene_test";
        }

        /// The scene machine: "load" disposes the previous scene, tells the scene loaded and started
        /// and keeps running; the "dispose" trigger takes it to "dispose", which ends the scene.
        static byte[] SceneMachine()
        {
            var m = new MachineBytes();
            var step = (Func<int, ByteWriter>) (code => m.Node(code, 100 + code, f => f.WriteInt(0)));
            var last = m.Node(LAST, 100 + LAST, f => { f.WriteInt(0); f.WriteFloat(0); f.WriteInt(0); f.WriteInt(0); });
            var toDispose = m.Transition(30, 10, 20, CpxTransition.CheckMode.Run,
                m.Node(ON_PARAM, 31, f => { f.WriteBool(false); m.Str(f, null); f.WriteLong(40); f.WriteFloat(0); f.WriteInt(0); }));
            return m.Bytes(m.Controller("scene_test", "dispose", CpxParameterType.Trigger,
                m.State(10, "load", true, 1, new[] { step(DISPOSE_PREV), step(LOADED), step(START), last }, toDispose),
                m.State(20, "dispose", false, 1, new[] { step(FINAL) })), true);
        }

        static void Frames(double from, int n)
        {
            for (var i = 0; i < n; i++) GameTicker.mainThreadTicker.Execute(from + i);
        }

        // Lua switches scenes through SceneManager.Load; the new scene's machine disposes
        // the previous scene through its own machine, then tells Lua it is loaded and started
        [Fact]
        public void Load_SwitchesSceneThroughItsMachine()
        {
            GameAiWorld.Lua();
            // a scene set up by other tests has no machine to dispose it with: it comes back after
            var before = SceneManager.current;
            SceneManager.current = null;
            var heard = new List<int>();
            SceneEntity a = null, b = null;
            GameAiTrees.WithCatalogue(() =>
            {
                a = SceneManager.Load(new Data { placeId = 7 }, heard.Add);
                Frames(1, 2);
                Assert.True(SceneManager.ready);
                Assert.True(SceneManager.running);
                Assert.Equal(new[] { (int) SceneEventType.Loaded, (int) SceneEventType.Started }, heard);

                heard.Clear();
                var data = new Data { placeId = 8 };
                b = SceneManager.Load(data, heard.Add);
                Assert.Same(b, SceneManager.current);
                Assert.Same(a, b.previous);
                Assert.Equal(b.id, data.id);
                Assert.False(SceneManager.ready);
                Frames(3, 4);
            }, (AssetType.Machine, new Asset_Machine { file = "machine/game_rest.bytes", storge = AssetStorge.Persist, hashCode = new HashCode(9, 5, 0, 1) },
                CppZipper.Zip(SceneMachine(), 6), true));
            Assert.True(a.isDisposed);
            Assert.False(b.isDisposed);
            Assert.True(SceneManager.ready);
            Assert.Equal(8, SceneManager.currentSceneId);
            Assert.True(SceneManager.HasEnterScene(7) && SceneManager.HasEnterScene(8));
            Assert.Equal(new[] { (int) SceneEventType.Loaded, (int) SceneEventType.Started }, heard);
            SceneManager.current = before;
        }

        // a scene whose machine is not in the catalogue is not switched to
        [Fact]
        public void Load_UnknownMachine_KeepsCurrentScene()
        {
            var before = SceneManager.current;
            GameAiTrees.WithCatalogue(() => Assert.Null(SceneManager.Load(new Data { machine = "none" }, _ => { })));
            Assert.Same(before, SceneManager.current);
        }
    }
}
