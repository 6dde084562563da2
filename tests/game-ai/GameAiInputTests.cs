using System.Collections.Generic;
using game.ai.entity;
using game.lua;
using pure.utils.input;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace tests.game_ai
{
    [Collection("game-ai")]
    public class GameAiInputTests
    {
        // On the desktop the host's scene input turns a held skill key into a fire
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

        // On a phone a finger pressed, moved and lifted where it last was reaches the
        // scene input's listeners as Push, Drag with the move's delta, Release and Click
        [Fact]
        public void PhoneInput_TouchGivesPushDragReleaseClick()
        {
            Player.SetPlatform(RuntimePlatform.Android);
            var host = GameAiWorld.Create(0x7502);
            SceneIO.Init(host, SceneIOType.Default);
            Assert.IsType<AuxIO_Phone>(host.io);
            var seen = new List<(TouchEventType, Vector2)>();
            System.Action<TouchInfo> listener = e => seen.Add((e.type, e.screenDelta));
            SceneIO.events.AddListener(listener);
            try
            {
                InputFeed.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(100, 100) });
                GameAiWorld.Frame(1);
                InputFeed.SetTouches(new Touch { phase = TouchPhase.Moved, position = new Vector2(130, 110) });
                GameAiWorld.Frame(2);
                InputFeed.SetTouches(new Touch { phase = TouchPhase.Ended, position = new Vector2(130, 110) });
                GameAiWorld.Frame(3);
                Assert.Equal(new[] {TouchEventType.Push, TouchEventType.Drag, TouchEventType.Release, TouchEventType.Click},
                    seen.ConvertAll(s => s.Item1));
                Assert.Equal(new Vector2(30, 10), seen[1].Item2);
            }
            finally
            {
                SceneIO.events.RemoveListener(listener);
                InputFeed.SetTouches();
                Player.SetPlatform(RuntimePlatform.LinuxPlayer);
                BridgeCallEntity.Dispose(0x7502);
            }
        }

        // On a phone whose scene is clicked, each finger that touches down reaches the
        // scene input's listeners as a Push at its own place
        [Fact]
        public void PhoneSceneClick_EachFingerGivesItsPush()
        {
            Player.SetPlatform(RuntimePlatform.Android);
            var host = GameAiWorld.Create(0x7503);
            SceneIO.Init(host, SceneIOType.ClickScene);
            Assert.IsType<AuxIO_PhoneSceneClick>(host.io);
            var seen = new List<(TouchEventType, int, Vector2)>();
            System.Action<TouchInfo> listener = e => seen.Add((e.type, e.fingerId, e.screen));
            SceneIO.events.AddListener(listener);
            try
            {
                InputFeed.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(100, 100) },
                    new Touch { fingerId = 1, phase = TouchPhase.Began, position = new Vector2(300, 100) });
                GameAiWorld.Frame(1);
                Assert.Equal(new[] {(TouchEventType.Push, 0, new Vector2(100, 100)), (TouchEventType.Push, 1, new Vector2(300, 100))},
                    seen);
            }
            finally
            {
                SceneIO.events.RemoveListener(listener);
                InputFeed.SetTouches();
                Player.SetPlatform(RuntimePlatform.LinuxPlayer);
                BridgeCallEntity.Dispose(0x7503);
            }
        }
    }
}
