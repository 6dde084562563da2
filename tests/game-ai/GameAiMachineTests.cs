using game.ai.entity;
using game.ai.machine;
using game.lua;
using game.mono.data;
using pure.assetdb;
using pure.cpp;
using pure.stateMachine.builtin;
using pure.stateMachine.machine;
using Xunit;
using HashCode = pure.utils.mathTools.HashCode;
using static tests.game_ai.GameAiTrees;

namespace tests.game_ai
{
    [Collection("pure")]
    public class GameAiMachineTests
    {
        const int SET_MODE = 9401;
        static bool s_registered;

        /// The readers the machine registry gives the built-in states and ai:setMode.
        static void Register()
        {
            if (s_registered) return;
            s_registered = true;
            CpxMachineFactory.Register(MachineKey.kStateAny, (ba, sp, cpx) => { });
            CpxMachineFactory.Register(MachineKey.kStateAction, (ba, sp, cpx) =>
            {
                var st = (CpxState_Action) cpx;
                st.isEnter = st.isDefault = ba.ReadBool();
                st.loops = ba.ReadInt();
            });
            CpxMachineFactory.Register(SET_MODE, () => new AIAct_SetMode(), (ba, sp, cpx) =>
            {
                var a = (AIAct_SetMode) cpx;
                a.priority = ba.ReadInt();
                a.mode = (ActionMode) ba.ReadInt();
            });
        }

        // job 34: Lua gives an entity the machine of a machine data asset; its entered state runs
        // the ai:setMode action on the next frame
        [Fact]
        public void CreateMachine_RunsTheMachinesActions()
        {
            Register();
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
