using game.ai.entity;
using game.lua;
using pure.assetdb;
using pure.database.kv;
using pure.net;
using pure.utils.json;
using pure.stateMachine.core;
using pure.ticker;
using pure.stateMachine.machine;
using pure.utils;
using pure.utils.enumeration;
using tests.game_ai;
using UnityEngine;
using Xunit;

namespace tests.audit
{
    [Collection("game-ai")]
    public class AuditTests
    {
        // an NPC placed with a MachineData component runs the machine its bytes hold (the component
        // was no MachineSource, so NpcInstance_Dll.machineData could hold none)
        [Fact]
        public void Npc_RunsTheMachineOfItsMachineData()
        {
            var m = new MachineBytes();
            var bytes = m.Bytes(m.Controller("audit_npc", "p", CpxParameterType.Float));
            var npc = GameAiWorld.CreateNpc(0x7a01, Vector3.zero, Relation.Ally, n =>
            {
                var data = n.gameObject.AddComponent<global::mono.data.MachineData>();
                data.SetData(bytes);
                n.machineData = data;
            });
            Assert.Equal("audit_npc", npc.runtimeController.source.id);
            BridgeCallEntity.Dispose(0x7a01);
        }

        // A key set again after an earlier key of its probe chain was removed keeps one
        // entry, and removing it removes it
        [Fact]
        public void HashMap_SetAgainAfterARemovalKeepsOneEntry()
        {
            var map = new HashMap<int, int>(7);
            var other = 1 + map.Capacity;
            map.Add(1, 10);
            map.Add(other, 20);
            map.Remove(1);
            map[other] = 21;
            Assert.Equal((1, 21), (map.Count, map[other]));
            map.Remove(other);
            Assert.False(map.Contains(other));
        }

        // "%" is the remainder operator (Opt_Mod was never registered, so "%" did not parse)
        [Fact]
        public void Formular_TakesTheRemainder()
        {
            Assert.Equal(2d, System.Convert.ToDouble(Formular.Caculate("10%4")));
        }

        // A move Lua asks for to an entrance that has not started yet ends there once it
        // starts (nothing raised the event the waiting move listens to)
        [Fact]
        public void MoveToEntrance_GoesOnWhenTheEntranceStarts()
        {
            var npc = GameAiWorld.CreateNpc(0x7a02, Vector3.zero, Relation.Ally);
            BridgeCallEntity.MoveToEntrance(0x7a02, 0x7a0e);
            var go = new GameObject("entrance");
            go.transform.position = new Vector3(5, 0, 7);
            var entrance = go.AddComponent<global::mono.scene.Teleport>();
            entrance.id = 0x7a0e;
            entrance.OnSceneStart();
            Assert.Equal(new Vector3(5, 0, 7), npc.position);
            Object.DestroyImmediate(go);
            BridgeCallEntity.Dispose(0x7a02);
        }

        // two moves wait for different entrances; the one whose entrance starts later still ends
        // there (the first entrance to start dropped every waiting move)
        [Fact]
        public void MoveToEntrance_TwoWaitingMovesEachGoOn()
        {
            var a = GameAiWorld.CreateNpc(0x7a03, Vector3.zero, Relation.Ally);
            var b = GameAiWorld.CreateNpc(0x7a04, Vector3.zero, Relation.Ally);
            BridgeCallEntity.MoveToEntrance(0x7a03, 0x7a1e);
            BridgeCallEntity.MoveToEntrance(0x7a04, 0x7a2e);
            var gos = new GameObject[2];
            for (var i = 1; i >= 0; i--)
            {
                gos[i] = new GameObject("entrance" + i);
                gos[i].transform.position = new Vector3(5 + i, 0, 7);
                var entrance = gos[i].AddComponent<global::mono.scene.Teleport>();
                entrance.id = i == 0 ? 0x7a1e : 0x7a2e;
                entrance.OnSceneStart();
            }
            Assert.Equal(new Vector3(5, 0, 7), a.position);
            Assert.Equal(new Vector3(6, 0, 7), b.position);
            foreach (var go in gos) Object.DestroyImmediate(go);
            BridgeCallEntity.Dispose(0x7a03);
            BridgeCallEntity.Dispose(0x7a04);
        }
    }

    public class AuditMachineTests
    {
        const int BLOCK_ON_PARAM = 1419543335, SET_PARAM = 807188332;

        sealed class Host : ComplexEntity
        {
            public override void Initialize() { }
        }

        // the ai:blockByParamSet action holds its state until the parameter reaches the target, so
        // the setter after it runs only then (it completed at once, and the setter ran on entering)
        [Fact]
        public void BlockOnParameter_HoldsTheStateUntilTheParameterIsSet()
        {
            var m = new MachineBytes();
            var block = m.Node(BLOCK_ON_PARAM, 11, f => { f.WriteInt(0); f.WriteLong(40); f.WriteFloat(1); f.WriteInt((int) ValueCompareType.GreatEqual); });
            var set = m.Node(SET_PARAM, 12, f => { f.WriteInt(0); f.WriteLong(40); f.WriteFloat(5); });
            var host = new Host { time = new TimeVo { time = 1 } };
            var rpx = host.runtimeController;
            rpx.ChangeSource(CpxDecoder.DecodeSingle(m.Bytes(m.Controller("audit_block", "hp", CpxParameterType.Float,
                m.State(10, "wait", true, 1, new[] { block, set })))));
            var hp = "hp".GetHashCode();
            rpx.UpdateNow(1);
            Assert.Equal(0f, rpx.GetParam().GetFloat(hp));
            rpx.GetParam().SetFloat(hp, 1);
            host.time = new TimeVo { time = 2 };
            rpx.UpdateNow(2);
            Assert.Equal(5f, rpx.GetParam().GetFloat(hp));
        }
    }

    // the remote site settings are shared with tests/pure's net tests
    [Collection("pure")]
    public class AuditPureTests
    {
        // A data asset's download through the OSS storage names the object at its URL (the
        // name lacked the platform/res prefix every other resource request gives it)
        [Fact]
        public void DataAssetDownload_NamesTheObjectAtItsUrl()
        {
            RemoteAssetSite.ParseConfigInfo(Json.Parse("{\"ResourceURL\":\"http://localhost:1/site\",\"oss\":{\"endpoint\":" +
                "\"http://localhost:1\",\"bucketName\":\"site\",\"accessKeyId\":\"id\",\"accessKeySecret\":\"s\",\"byUrl\":0}}"));
            var req = Req_Bytes.From(new Asset_Lua { file = "lua/Main.bytes", hashCode = new global::pure.utils.mathTools.HashCode(1, 2, 3, 4) });
            Assert.Equal(req.url, RemoteAssetSite.SiteRoot + "/" + req.storage.GetUniqueId());
            RemoteAssetSite.ParseConfigInfo(Json.Parse("{\"ResourceURL\":\"http://localhost:1/site\"}"));
        }
    }
}
