using game.ai.entity;
using game.mono.data;
using game.lua;
using Xunit;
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
            RunMachine(0x7901, "npc_test", SET_MODE, f =>
            {
                f.WriteInt(0);
                f.WriteInt((int) ActionMode.Attack);
            });
            Assert.Equal(ActionMode.Attack, e.mode);
            BridgeCallEntity.Dispose(0x7901);
        }
    }
}
