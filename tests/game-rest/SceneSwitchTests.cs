using System;
using System.Collections.Generic;
using System.Reflection;
using game.scene;
using pure.assetdb;
using pure.cpp;
using pure.database;
using pure.refactor.serialize;
using pure.stateMachine.builtin;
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
        const int DISPOSE_PREV = 9501, LOADED = 9502, START = 9503, LAST = 9504, FINAL = 9505, ON_PARAM = 9506;
        static bool s_registered;

        class Data : ISceneData
        {
            public long id { get; set; }
            public int placeId { get; set; }
            public int sceneType => 0;
            public string file => "scene" + placeId;
            public string extraFile => null;
            public string machine { get; set; } = "scene_test";
        }

        /// The scene steps and the readers of parameters, transitions and trigger conditions, as
        /// the generated registry registers them (the state reader is game-ai's test one).
        static void Register()
        {
            if (s_registered) return;
            s_registered = true;
            typeof(GameAiMachineTests).GetMethod("Register", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, null);
            CpxMachineFactory.CpxReader priority = (ba, sp, cpx) => ((CpxAction) cpx).priority = ba.ReadInt();
            CpxMachineFactory.Register(DISPOSE_PREV, () => new SceneAct_DestroyPrev(), priority);
            CpxMachineFactory.Register(LOADED, () => new SceneAct_CallLoaded(), priority);
            CpxMachineFactory.Register(START, () => new SceneAct_CallStart(), priority);
            CpxMachineFactory.Register(LAST, () => new SceneAct_LastLoadAction(), priority);
            CpxMachineFactory.Register(FINAL, () => new SceneAct_ClearFinal(), priority);
            CpxMachineFactory.Register(MachineKey.kParameter, (ba, sp, cpx) =>
            {
                var p = (CpxParameter) cpx;
                p.name = ba.ReadString();
                p.type = (CpxParameterType) ba.ReadInt();
            });
            CpxMachineFactory.Register(MachineKey.kTransition, (ba, sp, cpx) => ((CpxTransition) cpx).checkMode = (CpxTransition.CheckMode) ba.ReadInt());
            CpxMachineFactory.Register(ON_PARAM, () => new CpxCondition_Parameter(), (ba, sp, cpx) => ((CpxCondition_Parameter) cpx).paramId = ba.ReadLong());
        }

        static ByteWriter Child(Action<ByteWriter> write)
        {
            var w = new ByteWriter();
            write(w);
            return w;
        }

        /// An action state running the actions in turn; its transitions follow.
        static ByteWriter State(long uuid, bool enter, int[] actions, params ByteWriter[] transitions) => Child(s =>
        {
            s.WriteInt(MachineKey.kStateAction);
            s.WriteLong(uuid);
            s.WriteChild(Child(f => { f.WriteBool(enter); f.WriteInt(1); }));
            s.WriteChild(Child(a =>
            {
                a.WriteInt(actions.Length);
                foreach (var code in actions)
                    a.WriteChild(Child(c => { c.WriteInt(code); c.WriteLong(100 + code); c.WriteChild(Child(f => f.WriteInt(0))); }));
            }));
            s.WriteChild(Child(t => { t.WriteInt(transitions.Length); foreach (var x in transitions) t.WriteChild(x); }));
        });

        /// The scene machine: "load" disposes the previous scene, tells the scene loaded and started
        /// and keeps running; the "dispose" trigger takes it to "dispose", which ends the scene.
        static byte[] SceneMachine()
        {
            var pool = new ValuePool<string>();
            var toDispose = Child(t =>
            {
                t.WriteLong(30);
                t.WriteLong(10);
                t.WriteLong(20);
                t.WriteChild(Child(f => f.WriteInt((int) CpxTransition.CheckMode.Run)));
                t.WriteInt(1);
                t.WriteChild(Child(c => { c.WriteInt(ON_PARAM); c.WriteLong(31); c.WriteChild(Child(f => f.WriteLong(40))); }));
            });
            var machine = Child(m =>
            {
                m.WriteLong(1);
                ByteArrayTools.WriteString(m, "main", pool);
                m.WriteInt(3);
                m.WriteChild(Child(any => { any.WriteInt(MachineKey.kStateAny); any.WriteLong(5); any.WriteChild(new ByteWriter()); any.WriteChild(Child(t => t.WriteInt(0))); }));
                m.WriteChild(State(10, true, new[] { DISPOSE_PREV, LOADED, START, LAST }, toDispose));
                m.WriteChild(State(20, false, new[] { FINAL }));
            });
            var ctl = Child(c =>
            {
                ByteArrayTools.WriteString(c, "scene_test", pool);
                ByteArrayTools.WriteString(c, null, pool);
                c.WriteChild(Child(p =>
                {
                    p.WriteInt(1);
                    p.WriteChild(Child(x => { x.WriteLong(40); x.WriteChild(Child(f => { f.WriteString("dispose"); f.WriteInt((int) CpxParameterType.Trigger); })); }));
                }));
                c.WriteChild(Child(ms => { ms.WriteInt(1); ms.WriteChild(machine); }));
            });
            var strings = Child(s => { for (var i = 0; i < pool.Count; i++) s.WriteString(pool[i]); });
            return Child(a => { a.WriteChild(strings); a.WriteChild(Child(cs => cs.WriteChild(ctl))); }).ToBuffer();
        }

        static void Frames(double from, int n)
        {
            for (var i = 0; i < n; i++) GameTicker.mainThreadTicker.Execute(from + i);
        }

        // job 40: Lua switches scenes through SceneManager.Load; the new scene's machine disposes
        // the previous scene through its own machine, then tells Lua it is loaded and started
        [Fact]
        public void Load_SwitchesSceneThroughItsMachine()
        {
            Register();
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
