using game.ai.client;
using game.ai.entity;
using game.lua;
using pure.utils.material;
using Xunit;

namespace tests.game_ai
{
    [Collection("game-ai")]
    public class GameAiReplicationTests
    {
        // job 39: server actions reach the entity Lua created
        [Fact]
        public void ServerActions_ChangeTheEntity()
        {
            var e = GameAiWorld.Create(0x7001);
            Assert.True(e.visible);
            new Action_ShaderSlot { id = 0x7001, property = ShaderProperty.KEY_VISIBLE, value = 0 }.Execute();
            Assert.False(e.visible);
            new Action_TerrainLayer { id = 0x7001, layer = (long) TerrainLayer.Safe }.Execute();
            Assert.True(e.terrain.ContainsBit(TerrainLayer.Safe));
            BridgeCallEntity.Dispose(0x7001);
        }
    }
}
