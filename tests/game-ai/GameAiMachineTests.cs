using game.ai.entity;
using game.ai.machine;
using game.lua;
using game.mono.data;
using pure.assetdb;
using pure.cpp;
using Xunit;
using HashCode = pure.utils.mathTools.HashCode;
using static tests.game_ai.GameAiTrees;

namespace tests.game_ai
{
    [Collection("game-ai")]
    public class GameAiMachineTests
    {
        const int SET_MODE = 1597437907;

        // job 34: Lua gives an entity the machine of a machine data asset; its entered state runs
        // the ai:setMode action on the next frame
        [Fact]
        public void CreateMachine_RunsTheMachinesActions()
        {
            var e = GameAiWorld.Create(0x7901);
            var bytes = Machine("npc_test", SET_MODE, f =>
            {
                f.WriteInt(0);
                f.WriteInt((int) ActionMode.Attack);
            });
            WithCatalogue(() =>
            {
                BridgeCallEntity.CreateMachine(0x7901, "ai/npc_test.machine");
                GameAiWorld.Frame(1);
                GameAiWorld.Frame(2);
            }, (AssetType.Machine, new Asset_Machine { file = "machine/game_ai.bytes", storge = AssetStorge.Persist, hashCode = new HashCode(9, 1, 0, 3) },
                CppZipper.Zip(bytes, 6), true));
            Assert.Equal(ActionMode.Attack, e.mode);
            BridgeCallEntity.Dispose(0x7901);
        }
    }
}
