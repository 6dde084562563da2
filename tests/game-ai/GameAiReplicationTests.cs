/*
 * Server actions are built with an entity id and executed, and each test checks the entity
 * GameAiWorld created under that id.
 */
using game.ai.client;
using game.ai.entity;
using game.lua;
using pure.ticker;
using pure.utils.material;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace tests.game_ai
{
    [Collection("game-ai")]
    public class GameAiReplicationTests
    {
        // Server actions reach the entity Lua created
        [Fact]
        public void ServerActions_ChangeTheEntity()
        {
            var e = GameAiWorld.Create(0x7001);
            // The entity starts visible, so the false check below comes from the shader action
            // alone.
            Assert.True(e.visible);
            new Action_ShaderSlot { id = 0x7001, property = ShaderProperty.KEY_VISIBLE, value = 0 }.Execute();
            Assert.False(e.visible);
            new Action_TerrainLayer { id = 0x7001, layer = (long) TerrainLayer.Safe }.Execute();
            Assert.True(e.terrain.ContainsBit(TerrainLayer.Safe));
            BridgeCallEntity.Dispose(0x7001);
        }

        // Plain server updates ease the entity along the line to the target, never past moveMaxSpeed
        [Fact]
        public void ServerTransform_EasesAlongTheLine()
        {
            var e = GameAiWorld.Create(0x7002);
            e.Attach(new Aux_ServerInfoReceiver());
            // three seconds away at full speed
            var target = new Vector3(3, 0, 1) * GameTicker.moveMaxSpeed;
            new Action_Transform { id = 0x7002, frame = 1, position = target }.Execute();
            // 300 steps of 1/60 s give five seconds, longer than the trip takes.
            for (var i = 1; i <= 300; i++)
            {
                var last = e.position;
                Player.RunFrame(1 / 60f);
                GameAiWorld.Frame(i / 60.0);
                // Displacement per frame times 60 is speed in units per second; the 0.1% margin
                // allows for float rounding.
                Assert.InRange((e.position - last).magnitude * 60, 0, GameTicker.moveMaxSpeed * 1.001f);
                // Cross product magnitude over the target's length is the distance from the line
                // through the origin toward target, bounding sideways drift to 0.01.
                Assert.InRange(Vector3.Cross(e.position, target).magnitude / target.magnitude, 0, 0.01f);
            }
            Assert.True((e.position - target).magnitude < 0.1f);
            BridgeCallEntity.Dispose(0x7002);
        }
    }
}
