using System.Collections.Generic;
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
using pure.behavior;
using UnityEngine;
using XLua;
using Xunit;
using static tests.game_ai.GameAiTrees;

namespace tests.game_ai
{
    [Collection("game-ai")]
    public class GameAiSceneTreeTests
    {
        class ActData : SceneActData_Dll { }

        const int ROOT = 2046374672, CHANGE_MODE = -218152671;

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
    }
}
