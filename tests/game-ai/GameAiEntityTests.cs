using game.ai.entity;
using game.ai.personality;
using game.lua;
using game.manager;
using game.mono.data;
using game.mono.range;
using UnityEngine;
using XLua;
using Xunit;
using static tests.game_ai.GameAiTrees;

namespace tests.game_ai
{
    [Collection("game-ai")]
    public class GameAiEntityTests
    {
        // A property is read from Lua once and kept; a value set from Lua replaces it, a property
        // buff overrides it while attached, and invalidating makes the next read go to Lua again.
        [Fact]
        public void PropertyCollection_KeepsReadsUntilInvalidated()
        {
            var e = GameAiWorld.Create(0x7201);
            var lua = GameAiWorld.Module("BridgeCallLua");
            var values = lua.Get<LuaTable>("values");
            values.Set(5, 10f);
            var reads = lua.Get<int>("reads");
            Assert.Equal(10f, e.propertyCollection.Get(5));
            values.Set(5, 20f);
            Assert.Equal(10f, e.propertyCollection.Get(5));
            Assert.Equal(reads + 1, lua.Get<int>("reads"));

            BridgeCallEntity.SetProperty(0x7201, 5, 30f);
            Assert.Equal(30f, e.propertyCollection.Get(5));
            var buff = GameAiWorld.Lua().DoString<LuaTable>("return { { key = 5, value = 40 } }", "buff", null);
            BridgeCallBuff.SetProperties(0x7201, 2, 100, buff);
            Assert.Equal(40f, e.propertyCollection.Get(5));
            BridgeCallEntity.InvalidProperty(0x7201);
            Assert.Equal(40f, e.propertyCollection.Get(5));
            e.Detach(e.GetAttach<game.ai.auxliliary.AuxBuff_Properites>());
            Assert.Equal(20f, e.propertyCollection.Get(5));
            Assert.Equal(reads + 2, lua.Get<int>("reads"));
            BridgeCallEntity.Dispose(0x7201);
        }
    
        // A think-tree buff gives its phase a tree only while attached, and the entity drops its
        // current target when the buff comes and when it goes, so the other tree picks its own.
        [Fact]
        public void ThinkTreeBuff_OverridesItsPhaseWhileAttached()
        {
            var e = GameAiWorld.Create(0x7202);
            var other = GameAiWorld.Create(0x7203);
            WithTreeAsset("calm", Bytes(N(-459799065)), () =>
            {
                e.targets.Set(TargetType.Current, other);
                Assert.False(e.thinkCollection.Contains(ThinkPhase.Flee));
                BridgeCallBuff.SetThink(0x7202, 3, 2, (int) ThinkPhase.Flee, "ai/calm.tree");
                Assert.True(e.thinkCollection.Contains(ThinkPhase.Flee));
                Assert.Null(e.targets.Get(TargetType.Current));
                e.targets.Set(TargetType.Current, other);
                GameAiWorld.Frame(1);
                GameAiWorld.Frame(3);
                Assert.False(e.thinkCollection.Contains(ThinkPhase.Flee));
                Assert.Null(e.targets.Get(TargetType.Current));
            });
            BridgeCallEntity.Dispose(0x7202);
            BridgeCallEntity.Dispose(0x7203);
        }
    
        // An NPC's ranges stay around its birth point however far it walks; the frame time it died
        // is kept for its rebirth wait, and going idle again is timed and counted.
        [Fact]
        public void Npc_RangesAnchorAtBirth_AndRebirthIsTimed()
        {
            var e = GameAiWorld.CreateNpc(0x7204, new Vector3(10, 0, 0), Relation.Enemy, n =>
            {
                n.rebirthDuration = 4;
                n.rangeSetting = new[] { new Range_Npc { usage = NpcRangeUsage.Chase, mode = RangeMode.Round, radius = 5 } };
            });
            var target = GameAiWorld.Create(0x7205);
            var npc = (game.ai.entity.Aux_Npc) e.data;
            target.MoveTo(new Vector3(14, 0, 0));
            e.MoveTo(new Vector3(30, 0, 0));
            Assert.True(npc.InRange(target, NpcRangeUsage.Chase, false));
            target.MoveTo(new Vector3(16, 0, 0));
            Assert.False(npc.InRange(target, NpcRangeUsage.Chase, true));
            Assert.True(npc.InRange(target, NpcRangeUsage.Investigate, true));

            GameAiWorld.Frame(2);
            BridgeCallEntity.SetMode(0x7204, (int) ActionMode.Dead);
            GameAiWorld.Frame(3);
            Assert.Equal(3, BridgeCallEntity.GetModeTime(0x7204, (int) ActionMode.Dead));
            Assert.Equal(4, npc.rebirthDuration);
            var idles = npc.enterIdleCount;
            BridgeCallEntity.SetMode(0x7204, (int) ActionMode.Idle);
            GameAiWorld.Frame(7);
            Assert.Equal(7, BridgeCallEntity.GetModeTime(0x7204, (int) ActionMode.Idle));
            Assert.Equal(idles + 1, npc.enterIdleCount);
            BridgeCallEntity.Dispose(0x7204);
            BridgeCallEntity.Dispose(0x7205);
        }

        // An NPC destroyed with its scene leaves the registry, so lookups by its id no longer find
        // it.
        [Fact]
        public void Npc_DestroyedIsNoLongerFound()
        {
            GameAiWorld.CreateNpc(0x7206, Vector3.zero, Relation.Ally);
            Assert.True(game.mono.data.npc.NpcInstance_Dll.TryGetInstance(0x7206, out var npc));
            BridgeCallEntity.Dispose(0x7206);
            Object.DestroyImmediate(npc.gameObject);
            Assert.False(game.mono.data.npc.NpcInstance_Dll.TryGetInstance(0x7206, out _));
        }

        // A listener added to the entity manager hears each new hover target, and null when the
        // pointer leaves it
        [Fact]
        public void UnderMouse_ChangeReachesTheListeners()
        {
            var e = GameAiWorld.Create(0x7207);
            var heard = new System.Collections.Generic.List<IModelEntity>();
            System.Action<IModelEntity> listen = heard.Add;
            EntityManager.AddListener(listen);
            try
            {
                EntityManager.entityUnderMouse = e;
                EntityManager.entityUnderMouse = null;
                Assert.Equal(new[] { e, null }, heard);
            }
            finally
            {
                EntityManager.RemoveListener(listen);
                BridgeCallEntity.Dispose(0x7207);
            }
        }
    }
}
