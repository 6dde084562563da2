/*
 * Checks that a shield added through the buff bridge stops an enemy shot coming from its front,
 * but not one starting between the shield and its owner, and not a shot from an ally.
 */
using game.ai.entity;
using game.lua;
using game.manager;
using UnityEngine;
using XLua;
using Xunit;

namespace tests.game_ai
{
    [Collection("game-ai")]
    public class GameAiHitTests
    {
        // A light shield stops an enemy's bullet that comes at it from the front, not one from
        // behind it (between the shield and its owner), and not a friend's.
        [Fact]
        public void ShieldHitTest_StopsEnemyBulletsFromTheFrontOnly()
        {
            // The scene's aoi is swapped for a new AOI_QTree for this test and put back in the
            // finally block.
            var aoi = SceneCenter.aoi;
            SceneCenter.aoi = new AOI_QTree();
            var owner = GameAiWorld.CreateNpc(0x7401, Vector3.zero, Relation.Ally);
            var enemy = GameAiWorld.CreateNpc(0x7402, new Vector3(0, 0, 8), Relation.Enemy);
            var setting = GameAiWorld.Lua().DoString<LuaTable>("return { width = 4, distance = 2, angle = 0 }", "shield", null);
            BridgeCallBuff.AddShield(0x7401, 5, 100, setting);
            // A frame runs after AddShield and before any hit test, so the added shield is in
            // place.
            GameAiWorld.Frame(1);
            try
            {
                Assert.True(new ShieldHitTestJob(enemy, new Vector3(0, 0, 5), new Vector3(0, 0, 1), 0.2f).HitTest());
                // Starts at z 0.5, inside the shield's distance of 2 from the owner, so the shot
                // begins behind the shield.
                Assert.False(new ShieldHitTestJob(enemy, new Vector3(0, 0, 0.5f), new Vector3(0, 0, 4), 0.2f).HitTest());
                // Re-marked as an ally, with a frame run so the change takes effect, the shooter's
                // copy of the first shot must pass.
                enemy.relation = Relation.Ally;
                GameAiWorld.Frame(2);
                Assert.False(new ShieldHitTestJob(enemy, new Vector3(0, 0, 5), new Vector3(0, 0, 1), 0.2f).HitTest());
            }
            finally
            {
                BridgeCallEntity.Dispose(0x7401);
                BridgeCallEntity.Dispose(0x7402);
                SceneCenter.aoi = aoi;
            }
        }
    }
}
