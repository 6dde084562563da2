using game.ai.entity;
using game.lua;
using game.manager;
using tests.game_ai;
using Xunit;
using HashCode = pure.utils.mathTools.HashCode;

namespace tests.game_rest
{
    [Collection("pure")]
    public class EntityTests
    {
        // An entity Lua creates is registered and found by its id, takes the render slots
        // Lua gives it, and is gone from the registry once Lua disposes it
        [Fact]
        public void Create_RegistersTheEntityUntilDisposed()
        {
            var e = GameAiWorld.Create(0x5101);
            Assert.IsAssignableFrom<ModelEntity>(e);
            Assert.True(EntityManager.TryFind(0x5101, out var found) && found == e);

            var body = new RenderSlot { display = (int) RenderDisplay.DisplayMain, prefab = new HashCode(1, 2, 3, 4) };
            var hat = new RenderSlot { display = (int) RenderDisplay.DisplayAux, bone = 77, prefab = new HashCode(5, 6, 7, 8) };
            BridgeCallEntity.ChangeRenderer(0x5101, new[] { body, hat });
            Assert.Equal(body, e.renderCollection[RoleBone.Main].main);
            Assert.Equal(hat, e.renderCollection[RoleBone.Main][77]);

            BridgeCallEntity.Dispose(0x5101);
            Assert.Null(EntityManager.Find<IModelEntity>(0x5101));
            Assert.False(EntityManager.TryFind(0x5101, out _));
        }
    }
}
