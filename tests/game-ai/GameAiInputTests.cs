using System.Collections.Generic;
using game.ai.entity;
using game.lua;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace tests.game_ai
{
    [Collection("game-ai")]
    public class GameAiInputTests
    {
        // job 32: on the desktop the host's scene input turns a held skill key into a fire
        // operation handed to the scripts, and gives nothing while the scene input is locked
        [Fact]
        public void DesktopInput_FiresTheKeysSlot()
        {
            var host = GameAiWorld.Create(0x7501);
            SceneIO.Init(host, SceneIOType.Default);
            Assert.IsType<AuxIO_Win>(host.io);
            var notify = GameAiWorld.Module("bridge_notify");
            try
            {
                InputFeed.SetKey(KeyCode.Alpha3, true);
                GameAiWorld.Frame(1);
                var ops = (List<OperationVO>) notify.Get<object>("last");
                Assert.Contains(ops, o => o.opcode == OperationCode.Fire && o.slot == 3);

                SceneIO.locked = true;
                GameAiWorld.Frame(2);
                Assert.Empty((List<OperationVO>) notify.Get<object>("last"));
            }
            finally
            {
                SceneIO.locked = false;
                InputFeed.SetKey(KeyCode.Alpha3, false);
                BridgeCallEntity.Dispose(0x7501);
            }
        }
    }
}
