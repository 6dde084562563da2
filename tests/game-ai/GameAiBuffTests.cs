using game.ai.entity;
using game.lua;
using game.manager;
using Xunit;

namespace tests.game_ai
{
    [Collection("game-ai")]
    public class GameAiBuffTests
    {
        // A relation buff Lua adds overrides the entity's own relation until its due time
        [Fact]
        public void RelationBuff_HoldsUntilDue()
        {
            var e = GameAiWorld.Create(0x7101);
            e.relation = Relation.Ally;
            BridgeCallBuff.SetRelation(0x7101, 1, (int) Relation.Enemy, 2);
            GameAiWorld.Frame(1);
            Assert.Equal(Relation.Enemy, e.relation);
            GameAiWorld.Frame(3);
            GameAiWorld.Frame(4);
            Assert.Equal(Relation.Ally, e.relation);
            BridgeCallEntity.Dispose(0x7101);
        }
    }
}
