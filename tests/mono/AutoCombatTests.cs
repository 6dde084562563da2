/*
 * Runs an entity's auto-combat machine on a new quad-tree AOI holding two allies and two enemies,
 * checks that it sets the nearest enemy as the current target, then disposes the entities and puts
 * the previous AOI back.
 */
using dorlabex.ai.entity;
using game.ai.entity;
using game.lua;
using game.manager;
using tests.game_ai;
using UnityEngine;
using Xunit;
using static tests.game_ai.GameAiTrees;

namespace tests.mono
{
    [Collection("game-ai")]
    public class AutoCombatTests
    {
        const int AUTO_TARGET = 360190071;

        // An entity's auto-combat machine picks the nearest enemy within the auto-fight
        // range Lua gives as its current target, passing over a nearer ally
        [Fact]
        public void AutoTarget_PicksTheNearestEnemy()
        {
            // Lua gives a range of 10, so both enemies (4 and 6 units away) are in range, and
            // distance alone must pick the one at 4.
            GameAiWorld.Serve("auto_fight_bridge", "return { getRange = function() return 10 end }");
            var aoi = SceneCenter.aoi;
            SceneCenter.aoi = new AOI_QTree();
            var self = GameAiWorld.CreateNpc(0x7b01, Vector3.zero, Relation.Ally);
            // This ally, one unit away, is nearer than either enemy, so only the relation filter
            // can pass over it.
            GameAiWorld.CreateNpc(0x7b02, new Vector3(1, 0, 0), Relation.Ally);
            var near = GameAiWorld.CreateNpc(0x7b03, new Vector3(4, 0, 0), Relation.Enemy);
            GameAiWorld.CreateNpc(0x7b04, new Vector3(-6, 0, 0), Relation.Enemy);
            RunMachine(0x7b01, "auto_test", AUTO_TARGET, f =>
            {
                f.WriteInt(0);
                f.WriteInt((int) TargetType.Current);
                f.WriteInt((int) EntityType.Npc);
                f.WriteInt((int) Relation.Enemy);
                f.WriteInt((int) NpcType.Npc);
            });
            Assert.Same(near, self.targets.Get(TargetType.Current));
            foreach (var id in new long[] { 0x7b01, 0x7b02, 0x7b03, 0x7b04 }) BridgeCallEntity.Dispose(id);
            SceneCenter.aoi = aoi;
        }
    }
}
