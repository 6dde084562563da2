using dorlabex.server;
using game.ai.client;
using game.ai.entity;
using game.manager;
using tests.game_ai;
using UnityEngine;
using Xunit;

namespace tests.mono
{
    [Collection("game-ai")]
    public class BattleFieldTests
    {
        // In a 3v3 arena the followed player's relation to other players is what the
        // relation script says of their side: same side ally, the rest enemy; leaving the arena
        // gives the default rules back
        [Fact]
        public void Arena3V3_AsksLuaWhoIsOnTheSameSide()
        {
            GameAiWorld.Serve("relation_bridge", @"local M = {}
function M.getArena3v3SameSide(id) return id == 0x7a12 end
return M");
            var host = GameAiWorld.Create(0x7a11);
            host.Attach<Aux_ClientHost>(new Aux_ClientHost());
            var mate = GameAiWorld.Create(0x7a12);
            var rival = GameAiWorld.Create(0x7a13);
            foreach (var other in new[] { mate, rival })
            {
                other.Attach(new Aux_ServerData());
                ((ModelEntity) other).entityType = EntityType.Player;
            }
            var follow = SceneCenter.followTarget;
            SceneCenter.followTarget = host;
            var go = new GameObject("arena");
            go.AddComponent<BattleFieldArena3V3>();
            try
            {
                Assert.Equal(Relation.Ally, host.GetRelationTo(mate));
                Assert.Equal(Relation.Enemy, host.GetRelationTo(rival));
                Object.DestroyImmediate(go);
                Assert.Null(SceneCenter.relationModifier);
            }
            finally
            {
                SceneCenter.followTarget = follow;
                foreach (var id in new long[] { 0x7a11, 0x7a12, 0x7a13 }) game.lua.BridgeCallEntity.Dispose(id);
            }
        }

        // An older arena destroyed after a newer one woke leaves the script's start
        // call to the newer one
        [Fact]
        public void Arena_StartReachesTheNewerArenaAfterTheOlderGoes()
        {
            var older = new GameObject("arena_old");
            older.AddComponent<BattleFieldArena>();
            var newer = new GameObject("arena_new").AddComponent<BattleFieldArena>();
            Object.DestroyImmediate(older);
            BridgeFieldArena.Start(5);
            var start = typeof(BattleFieldArena).GetField("_startTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Assert.Equal(5.0, start.GetValue(newer));
            Object.DestroyImmediate(newer.gameObject);
        }

        // The guild siege status is the script's answer even as the first call
        [Fact]
        public void GuildSiegeStatus_AsTheFirstCallAsksLua()
        {
            GameAiWorld.Serve("field_center", "return { getGuildSiegeStatus = function() return 3 end }");
            GameAiWorld.Lua();
            Assert.Equal(3, dorlabex.ai.lua.BridgeLuaFieldManager.GetGuildSigeStatus());
        }

        // A hero a unit below and left of the left organ stands on it
        [Fact]
        public void RolandThrone_TakesAHeroOnTheLowerLeftOfAnOrgan()
        {
            var aoi = SceneCenter.aoi;
            SceneCenter.aoi = new AOI_QTree();
            var hero = GameAiWorld.Create(0x7a21);
            ((ModelEntity) hero).entityType = EntityType.Player;
            hero.MoveTo(new Vector3(-1, 0, -1));
            GameAiWorld.Frame(1);
            var go = new GameObject("throne");
            var throne = go.AddComponent<RolandThrone>();
            throne.organL = new GameObject("organL");
            throne.organR = new GameObject("organR");
            throne.organR.transform.position = new Vector3(20, 0, 0);
            try
            {
                UnityEngine.StandIn.Player.RunFrame(0.1f);
                Assert.Same(hero, throne.entityL);
            }
            finally
            {
                Object.DestroyImmediate(go);
                game.lua.BridgeCallEntity.Dispose(0x7a21);
                SceneCenter.aoi = aoi;
            }
        }
    }
}
