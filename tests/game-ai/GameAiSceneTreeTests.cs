using game.ai.entity;
using game.lua;
using game.mono.ai;
using game.mono.data;
using game.scene;
using game.manager;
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

        // job 37: Lua plays an entity's action tree; the scene is locked while it runs and Lua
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
    }
}
