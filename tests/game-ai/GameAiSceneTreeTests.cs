using System.Collections.Generic;
using System.Reflection;
using game.ai.entity;
using game.ai.personality.core;
using game.ai.personality.each;
using game.ai.personality.message;
using game.ai.scenetree;
using game.lua;
using game.mono.ai;
using game.mono.data;
using game.scene;
using game.manager;
using game.mediator;
using game.mediator.enums;
using pure.assetdb;
using pure.behavior;
using pure.scene;
using pure.ticker;
using pure.utils.fileTools;
using pure.utils.task;
using pure.utils.tween;
using UnityEngine;
using UnityEngine.StandIn;
using XLua;
using Xunit;
using static tests.game_ai.GameAiTrees;

namespace tests.game_ai
{
    [Collection("game-ai")]
    public class GameAiSceneTreeTests
    {
        internal class ActData : SceneActData_Dll { }

        internal const int ROOT = 2046374672, CHANGE_MODE = -218152671;

        /// The id a scene collection on the object's own game object gives it, as scene acts name it.
        static int SceneId(Component o) =>
            (int) typeof(InstanceIdCollection_Dll).GetMethod("GetObjectInstance", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(o.gameObject.AddComponent<global::mono.scene.InstanceIDCollection>(), new object[] { o });

        // Lua plays an entity's action tree; the scene is locked while it runs and Lua
        // hears when it is done
        [Fact]
        public void PlaySceneAct_RunsTheActionTreeAndCallsBack()
        {
            var e = GameAiWorld.Create(0x7301);
            var data = new GameObject("act").AddComponent<ActData>();
            data.SetData(Bytes(N(ROOT, 1), N(CHANGE_MODE, 0, f => f.WriteInt((int) ActionMode.Dead))));
            e.actionCollection.Change(ActionType.Investigate, ActionPhase.Normal, data);

            var done = GameAiWorld.Lua().DoString<LuaTable>(
                "local r = {} r.call = function(ok) r.ok = ok end return r", "cb", null);
            var locks = SceneManager.GetLockerCount();
            BridgeCallEntity.PlaySceneAct(0x7301, (int) ActionType.Investigate, done.Get<LuaFunction>("call"));
            Assert.Equal(locks + 1, SceneManager.GetLockerCount());
            GameAiWorld.Frame(1);
            GameAiWorld.Frame(2);
            Assert.Equal(ActionMode.Dead, e.mode);
            Assert.True(done.Get<bool>("ok"));
            Assert.Equal(locks, SceneManager.GetLockerCount());
            BridgeCallEntity.Dispose(0x7301);
        }

        // Alarms and help calls from a caller that is gone are passed over, the others
        // still get their answer
        [Fact]
        public void Messages_WithoutCaller_AreSkipped()
        {
            var host = GameAiWorld.Create(0x7303);
            var caller = GameAiWorld.CreateNpc(0x7304, Vector3.one, Relation.Enemy);
            var alarm = new Message_Alarm { caller = caller, receiver = host };
            var input = new PersonalityInput { workData = new BtWorkData(1) }.Set(host);
            input.extraMessage = new List<MessageEvent> { new Message_Alarm { receiver = host }, alarm };
            Assert.Equal(BehaviorStatus.Failure, new Personality_IterAlarmMessage().Update(input, new PersonalityOutput()));
            Assert.Equal(MessageEvent.Status.Deny, alarm.status);

            var help = new Message_Help { caller = caller, receiver = host };
            input.workData = new BtWorkData(1);
            input.extraMessage = new List<MessageEvent> { new Message_Help { receiver = host }, help };
            Assert.Equal(BehaviorStatus.Failure, new Personality_IterHelpMessage().Update(input, new PersonalityOutput()));
            Assert.Equal(MessageEvent.Status.Deny, help.status);
            BridgeCallEntity.Dispose(0x7303);
            BridgeCallEntity.Dispose(0x7304);
        }

        // A dialog's buttons reach Lua with the style they are drawn in, and without one when
        // they have none
        [Fact]
        public void DialogButtons_ReachLuaWithTheirStyle()
        {
            GameAiWorld.Lua();
            var styled = new game.ai.dialog.Dialog_Button { phase = SpeakPhase.Yes, style = "gold" }.ToLua();
            Assert.Equal("gold", styled.Get<string>("style"));
            Assert.Equal((int) SpeakPhase.Yes, styled.Get<int>("phase"));
            Assert.Null(new game.ai.dialog.Dialog_Button { phase = SpeakPhase.Back }.ToLua().Get<string>("style"));
        }

        // An instant turn holds the entity's orientation lock while it runs and gives
        // back only its own hold when the tree stops it, running or paused
        [Fact]
        public void InstantTurns_GiveTheOrientLockBackWhenStopped()
        {
            var npc = GameAiWorld.CreateNpc(0x7302, Vector3.zero, Relation.Enemy);
            var input = new SceneInput { host = npc, workData = new BtWorkData(1) };
            var output = new SceneOutput();
            // another holder's lock
            npc.physic.orientIntepolateLockCount = 1;
            var look = new SceneTween_LookAt { target = new TargetObject { mode = TargetMode.Self }, duration = 1, instant = true };
            look.Update(input, output);
            look.Pause(input, output);
            look.Stop(input, output);
            Assert.Equal(1, npc.physic.orientIntepolateLockCount);

            input.workData = new BtWorkData(1);
            var orient = new SceneTween_Orient { duration = 1, orient = 90, instant = true };
            Assert.Equal(BehaviorStatus.Running, orient.Update(input, output));
            Assert.Equal(2, npc.physic.orientIntepolateLockCount);
            orient.Stop(input, output);
            Assert.Equal(1, npc.physic.orientIntepolateLockCount);
            BridgeCallEntity.Dispose(0x7302);
        }

        // A path walked twice in a loop keeps its act running in the pause between the two
        // legs, then ends once the second leg is walked
        [Fact]
        public void LoopedPath_RunsOnBetweenLegs()
        {
            var npc = GameAiWorld.CreateNpc(0x7305, Vector3.zero, Relation.Enemy);
            var go = new GameObject("path");
            var way = go.AddComponent<global::mono.scene.PathWayPoint>();
            way.paths.Add(Vector3.zero);
            way.paths.Add(Vector3.right);
            var act = new SceneAct_Path { path = SceneId(way), speed = 10, wrapMode = TweenWrapMode.Loop, loops = 2, interval = 1 };
            var input = new SceneInput { host = npc, workData = new BtWorkData(1) };
            var output = new SceneOutput();
            foreach (var (now, status) in new[] { (0, BehaviorStatus.Running), (1, BehaviorStatus.Running), (3, BehaviorStatus.Running), (4, BehaviorStatus.Success) })
            {
                input.now = now;
                Assert.Equal(status, act.Update(input, output));
            }
            Assert.Equal(Vector3.right, npc.position);
            Object.Destroy(go);
            BridgeCallEntity.Dispose(0x7305);
        }

        // An act that plays a plot keeps running while the plot's tree runs on the host and
        // ends once that run is done
        [Fact]
        public void PlayPlot_EndsWhenThePlotIsDone()
        {
            var npc = GameAiWorld.CreateNpc(0x7306, Vector3.zero, Relation.Enemy);
            var go = new GameObject("plot");
            var plot = go.AddComponent<global::mono.scene.Plot>();
            plot.action = go.AddComponent<ActData>();
            plot.action.SetData(Bytes(N(ROOT, 1), N(CHANGE_MODE, 0, f => f.WriteInt((int) ActionMode.Dead))));
            var act = new SceneAct_PlayPlot { plot = SceneId(plot) };
            var input = new SceneInput { host = npc, workData = new BtWorkData(1) };
            var output = new SceneOutput();
            Assert.Equal(BehaviorStatus.Running, act.Update(input, output));
            GameAiWorld.Frame(1);
            GameAiWorld.Frame(2);
            Assert.Equal(ActionMode.Dead, npc.mode);
            Assert.Equal(BehaviorStatus.Success, act.Update(input, output));
            Object.Destroy(go);
            BridgeCallEntity.Dispose(0x7306);
        }

        // A UI effect is shown on its panel for its duration of host time: the act runs on
        // while the effect loads and shows, and its panel stays open until it ends
        [Fact]
        public void UIEffect_RunsWhileTheEffectShows()
        {
            var npc = GameAiWorld.CreateNpc(0x7307, Vector3.zero, Relation.Enemy);
            tests.game_rest.PanelTests.Lay();
            var view = new GameObject("fxpanel", typeof(RectTransform));
            view.AddComponent<global::mono.ui.elements.Panel>();
            var db = new AssetDB();
            tests.pure.PureAssetTests.AddBundle(db, "fxpanel.ab", view);
            tests.pure.PureAssetTests.AddBundle(db, "flash.ab", new GameObject("flash"));
            db.Add(AssetType.Prefab, new Asset_Prefab { file = "ui/fxpanel.prefab", bundleName = "fxpanel.ab" });
            db.Add(AssetType.Prefab, new Asset_Prefab { file = "Assets/fx/flash.prefab", bundleName = "flash.ab" });
            tests.pure.PureAssetTests.WithCatalogue(db, () =>
            {
                PanelManager.ParseRoot(tests.game_rest.PanelTests.Root("fxpanel", "ui/fxpanel.prefab", MediatorType.Base));
                var act = new SceneAct_UIEffect { prefab = "Assets/fx/flash.prefab", duration = 1, panel = "fxpanel" };
                var input = new SceneInput { host = npc, workData = new BtWorkData(1) };
                var output = new SceneOutput();
                for (var i = 0; i < 10; i++)
                {
                    Assert.Equal(BehaviorStatus.Running, act.Update(input, output));
                    CoroutineTask.Update();
                }
                Assert.Equal(BehaviorStatus.Running, act.Update(input, output));
                Assert.True(PanelManager.TryGet("fxpanel", out var med) && med.active);
                Assert.NotNull(med.transform.Find("flash(Clone)"));
                npc.time = new TimeVo { time = npc.time.time + 2 };
                Assert.Equal(BehaviorStatus.Failure, act.Update(input, output));
                act.Stop(input, output);
                Assert.False(med.active);
            });
            BridgeCallEntity.Dispose(0x7307);
        }

        // A speak act whose panel cannot be opened fails instead of waiting on it for ever
        [Fact]
        public void SpeakPanel_FailsWhenThePanelDoesNotOpen()
        {
            var npc = GameAiWorld.CreateNpc(0x7308, Vector3.zero, Relation.Enemy);
            var input = new SceneInput { host = npc, workData = new BtWorkData(1) };
            Assert.Equal(BehaviorStatus.Failure, new SceneAct_SpeakPanel { panel = "nopanel" }.Update(input, new SceneOutput()));
            BridgeCallEntity.Dispose(0x7308);
        }

        // An effect played with no preset target is aimed its distance away from the host, not
        // from the world origin: an effect that looks at its aim keeps the host facing the shot
        [Fact]
        public void PlayFx_AimsFromTheHost()
        {
            const int FX_ROOT = -471336310, LOOK_AT = 2140558042;
            var npc = GameAiWorld.CreateNpc(0x7309, new Vector3(10, 0, 0), Relation.Enemy);
            WithTreeAsset("fx_aim", Bytes(N(FX_ROOT, 1), N(LOOK_AT, 0, f => f.WriteInt((int) game.ai.firefx.FxLookMode.TargetPos))), () =>
            {
                var act = new SceneAct_PlayFx { fx = "fx_aim", distanceRange = new Vector2(2, 2), orientRange = new Vector2(90, 90), loops = 1 };
                var input = new SceneInput { host = npc, workData = new BtWorkData(1) };
                for (var now = 0; now < 3; now++)
                {
                    input.now = now;
                    act.Update(input, new SceneOutput());
                }
            });
            Assert.Equal(90, npc.orientation, 1);
            BridgeCallEntity.Dispose(0x7309);
        }
    }
}
