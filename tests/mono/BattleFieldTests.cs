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
        // job 48: in a 3v3 arena the followed player's relation to other players is what the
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
    }
}
