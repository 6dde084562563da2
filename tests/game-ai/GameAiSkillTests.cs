/*
 * Tests for skill effect-tree nodes, skill location callbacks, weapon changes, held keys and
 * bullet emitters. Each test drives the game's nodes directly, or through entities, Lua modules
 * and tree assets that GameAiWorld and GameAiTrees build. Tests that replace static state
 * (SceneCenter.aoi, AssetDB.instance) keep the old value and put it back. Entities are created
 * under fixed ids and disposed by id at the end of the test.
 */
using System.Collections.Generic;
using game.ai.entity;
using game.ai.firefx;
using game.ai.machine.vo;
using game.ai.utils;
using game.lua;
using game.manager;
using game.mono.range;
using pure.assetdb;
using pure.behavior;
using pure.utils.fileTools;
using pure.utils.task;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static tests.game_ai.GameAiTrees;

namespace tests.game_ai
{
    /// <summary>
    /// xUnit runs test classes that share a collection one at a time, which keeps the swapped
    /// static scene, catalogue and Lua state from overlapping between tests.
    /// </summary>
    [Collection("game-ai")]
    public class GameAiSkillTests
    {
        /// A skill as the skill scripts describe it, naming its effect trees.
        internal class Skill : IAttackSource
        {
            public long uuid => 77;
            /// <summary>
            /// Settable so each test can name its own effect trees; the cancelled-locate test
            /// leaves it null.
            /// </summary>
            public object fxlist { get; set; }
            public float minRange => 0;
            public float maxRange => 5;
            public float animSpeed => 1;
            public float fireRangeMul => 1;
            public int locateMode => 0;
            public string locatePrefab => null;
            public long skillId => 7;
            public int typeSkillId => 7;
            public int fireMode => 0;
            public float cd => 0;
            public float getBuffProperty(int type) => 0;
            public int canBreak(IAttackSource other) => 0;
            public void setStyle(int type, string style) { }
        }

        /// <summary>
        /// ROOT is the id written for the tree's first node, which has one child. TAUNT is the id
        /// the taunt reader is registered under.
        /// </summary>
        const int ROOT = -471336310, TAUNT = 9302;

        // A skill Lua forces on an NPC runs its effect tree, here a taunt that turns the
        // enemies in sight on the caster, with Lua told when the cast starts and ends
        [Fact]
        public void ForcedSkill_RunsItsEffectTree()
        {
            // Register reads the enabled flag before this callback, and Bytes writes that flag
            // whenever fields are given. The reads here must then follow the writes at 66-69: a
            // float radius, then three ints. With radius 10 the round 360-degree sight covers the
            // NPC at 3 but not the one at 30.
            Register<FireFxAct_Taunt>(TAUNT, (ba, n) =>
            {
                n.sight = new SightData(SightShape.Round, ba.ReadFloat(), 360, 1, default);
                n.entityType = (EntityType) ba.ReadInt();
                n.npcType = (NpcType) ba.ReadInt();
                n.relate = (Relation) ba.ReadInt();
            });
            // A fresh quadtree holds only the NPCs made below; the old one is put back at the end.
            var aoi = SceneCenter.aoi;
            SceneCenter.aoi = new AOI_QTree();
            var caster = GameAiWorld.CreateNpc(0x7701, Vector3.zero, Relation.Ally);
            var near = GameAiWorld.CreateNpc(0x7702, new Vector3(3, 0, 0), Relation.Enemy);
            var far = GameAiWorld.CreateNpc(0x7703, new Vector3(30, 0, 0), Relation.Enemy);
            var lua = GameAiWorld.Module("skill_bridge");
            // The tree is written depth-first, so the taunt node, written after it, becomes the
            // root's single child.
            WithTreeAsset("fx_taunt", Bytes(N(ROOT, 1), N(TAUNT, 0, f =>
            {
                f.WriteFloat(10);
                f.WriteInt((int) EntityType.Npc);
                f.WriteInt((int) NpcType.Npc);
                f.WriteInt((int) Relation.Enemy);
            })), () =>
            {
                BridgeCallEntity.ForceSkill(0x7701, new Skill { fxlist = new List<string> { "fx_taunt" } });
                // Runs up to nine frames, at 0.1 s to 0.9 s, and stops early once the caster loses
                // Aux_SkillChangeBody, which is taken here as the end of the cast.
                for (var i = 1; i < 10 && caster.GetAttach<Aux_SkillChangeBody>() != null; i++)
                    GameAiWorld.Frame(i * 0.1);
            });
            // The near enemy, 3 units from the caster, is inside the taunt's radius of 10, so it
            // targets the caster. The far one, at 30, keeps no current target.
            Assert.Same(caster, near.targets.Get(TargetType.Current));
            Assert.Null(far.targets.Get(TargetType.Current));
            Assert.Null(caster.GetAttach<Aux_SkillChangeBody>());
            // skill_bridge stores the caster id in startFire and onFireDone, so both fields show
            // that both callbacks reached Lua.
            Assert.Equal(0x7701L, lua.Get<long>("started"));
            Assert.Equal(0x7701L, lua.Get<long>("done"));
            foreach (var id in new long[] { 0x7701, 0x7702, 0x7703 }) BridgeCallEntity.Dispose(id);
            SceneCenter.aoi = aoi;
        }

        // A skill location cancelled while its attack waits still tells Lua's callback
        // that the location ended
        [Fact]
        public void CancelledLocate_StillCallsTheScriptBack()
        {
            // A Lua table whose call function counts its invocations, so the test can tell that
            // the callback ran exactly once.
            var lua = GameAiWorld.Lua().DoString<XLua.LuaTable>(
                "local r = { calls = 0 } r.call = function(info, pos) r.calls = r.calls + 1 end return r", "locate", null);
            var attacks = new AttackVOCollection();
            attacks.Add(new AttackVO(new Skill(), false, AttackVoInfoType.SimpleInfo));
            var info = attacks.GetLocationInfo();
            info.prefab = new global::pure.utils.mathTools.HashCode(1, 0, 0, 0);
            attacks.SetLocateAction(info, lua.Get<XLua.LuaFunction>("call"));
            // Setting aborting before the location arrives makes SetLocationInfo take the
            // cancelled path. No next attack may be queued, yet the callback still runs once.
            attacks.aborting = true;
            attacks.SetLocationInfo(info, new Vector3(3, 0, 0), true);
            Assert.Null(attacks.next);
            Assert.Equal(1, lua.Get<int>("calls"));
        }

        class Bone : global::pure.scene.asset.FbxBone_Dll { }

        // A weapon change whose bone is disabled when the prefab has loaded fails and sets nothing
        [Fact]
        public void ChangeWeapon_DisabledBone_Fails()
        {
            var npc = GameAiWorld.CreateNpc(0x7704, Vector3.zero, Relation.Ally);
            // The GameObject is named "hand", matching the node's bone field, so the bone
            // collection can resolve it.
            var bone = new GameObject("hand").AddComponent<Bone>();
            npc.boneCollection.Update(new List<global::pure.scene.asset.FbxBone_Dll> { bone });
            var db = new AssetDB();
            // Registers a bundle holding a sword object, and the prefab entry at 114 points into
            // it, so the load itself can succeed.
            tests.pure.PureAssetTests.AddBundle(db, "sword.ab", new GameObject("sword"));
            db.Add(AssetType.Prefab, new Asset_Prefab { file = "fx/sword.prefab", bundleName = "sword.ab" });
            tests.pure.PureAssetTests.WithCatalogue(db, () =>
            {
                var node = new FireFxAct_ChangeWeapon { bone = "hand", prefab = "fx/sword.prefab" };
                var input = new FireFxInput { ctrl = new FxFireRunner(npc, new FireFxRoot()), workData = new BtWorkData(1) };
                // The bone is turned off before the first Update, so whenever the prefab finishes
                // loading it finds the bone disabled.
                bone.gameObject.SetActive(false);
                var status = node.Update(input, new FireFxOutput());
                // Each CoroutineTask.Update advances the asset load, and the node is polled again,
                // for at most ten ticks.
                for (var i = 0; i < 10 && status == BehaviorStatus.Running; i++)
                {
                    CoroutineTask.Update();
                    status = node.Update(input, new FireFxOutput());
                }
                Assert.Equal(BehaviorStatus.Failure, status);
                Assert.Null(bone.prefab);
            });
            BridgeCallEntity.Dispose(0x7704);
        }

        // A weapon change to a prefab the catalogue lacks fails at once instead of loading it
        [Fact]
        public void ChangeWeapon_UnknownPrefab_Fails()
        {
            var npc = GameAiWorld.CreateNpc(0x7705, Vector3.zero, Relation.Ally);
            npc.boneCollection.Update(new List<global::pure.scene.asset.FbxBone_Dll> { new GameObject("hand").AddComponent<Bone>() });
            var old = AssetDB.instance;
            // An empty catalogue, so the lookup of fx/none.prefab finds nothing. The finally block
            // restores the old instance and disposes the NPC even if the assertion throws.
            AssetDB.SetInstance(new AssetDB());
            try
            {
                var node = new FireFxAct_ChangeWeapon { bone = "hand", prefab = "fx/none.prefab" };
                var input = new FireFxInput { ctrl = new FxFireRunner(npc, new FireFxRoot()), workData = new BtWorkData(1) };
                // Failure comes from the first Update, with no coroutine ticks in between.
                Assert.Equal(BehaviorStatus.Failure, node.Update(input, new FireFxOutput()));
            }
            finally
            {
                AssetDB.SetInstance(old);
                BridgeCallEntity.Dispose(0x7705);
            }
        }

        // A skill key still held keeps the hold running, the attack queue locked; a hold the tree
        // stops while the key is still held unlocks the queue
        [Fact]
        public void HoldKey_RunsWhileHeld_UnlocksWhenStopped()
        {
            var host = GameAiWorld.Create(0x7706);
            ((ModelEntity) host).entityType = EntityType.Player;
            // The held Fire operation uses slot 3, the same slot the hold node watches. As a
            // Player, the host's operations are what the hold node reads.
            host.operation.Set(OperationCode.Fire, new OperationVO { opcode = OperationCode.Fire, io = global::pure.utils.input.IOAction.Hold, slot = 3 });
            var input = new FireFxInput { ctrl = new FxFireRunner(host, new FireFxRoot()), workData = new BtWorkData(1) };
            var hold = new FireFxAct_HoldKey { slot = 3 };
            Assert.Equal(BehaviorStatus.Running, hold.Update(input, new FireFxOutput()));
            Assert.True(host.attackCollection.locked);
            hold.Stop(input, new FireFxOutput());
            Assert.False(host.attackCollection.locked);
            BridgeCallEntity.Dispose(0x7706);
        }

        // The line and the straight emitters, with no delay before their emit, still wait out
        // their duration
        [Fact]
        public void Emitters_NoDelay_WaitTheirDuration()
        {
            var host = GameAiWorld.Create(0x7708);
            foreach (var emitter in new BulletEmitBase[] { new BulletEmitter_Line { duration = 1 }, new BulletEmitter_Normal { duration = 1 } })
            {
                // A new input for each emitter gives each its own work data, so one emitter's
                // start time cannot leak into the other.
                var input = new FireFxInput { ctrl = new FxFireRunner(host, new FireFxRoot()), workData = new BtWorkData(1), now = 5 };
                Assert.Equal(BehaviorStatus.Running, emitter.Update(input, new FireFxOutput()));
                // 6.5 is 1.5 s after the start at 5, past the duration of 1, so the second Update
                // must report Success.
                input.now = 6.5;
                Assert.Equal(BehaviorStatus.Success, emitter.Update(input, new FireFxOutput()));
            }
            BridgeCallEntity.Dispose(0x7708);
        }

        /// <summary>
        /// Keeps the last bullet it creates, so the test can read which target the bounce picked.
        /// </summary>
        class Runner : FxFireRunner
        {
            public IBullet last;
            public Runner(IModelEntity host) : base(host, new FireFxRoot()) { }
            public override IBullet CreateBullet(BulletEmitBase emitter) => last = base.CreateBullet(emitter);
        }

        // A bounce hop looks for its next target around where it starts, not around the caster
        [Fact]
        public void BounceEmitter_SearchesAroundTheHop()
        {
            var aoi = SceneCenter.aoi;
            // The rect spans -50 to 50 on both axes, covering all three NPCs.
            SceneCenter.aoi = new AOI_QTree(6, new Rect(-50, -50, 100, 100));
            var host = GameAiWorld.CreateNpc(0x770a, Vector3.zero, Relation.Ally);
            GameAiWorld.CreateNpc(0x770b, new Vector3(2, 0, 0), Relation.Enemy);
            var far = GameAiWorld.CreateNpc(0x770c, new Vector3(20, 0, 0), Relation.Enemy);
            GameAiWorld.Frame(1);
            // With startMode Target the hop starts at (19,0,0). Within bounceRange 3, only the far
            // enemy (1 unit away) qualifies. The near enemy is 17 units from the hop but only 2
            // from the caster, so a search around the caster would have picked it.
            var ctrl = new Runner(host) { targetPos = new Vector3(19, 0, 0) };
            new BulletEmitter_Bounce
            {
                startMode = BulletPositionMode.Target, numParticle = 1, countSource = BuffPropertySource.Self, maxBounce = 1,
                rangeSource = BuffPropertySource.Self, bounceRange = 3, searchRelation = Relation.Enemy, npcType = NpcType.Npc,
            }.Update(new FireFxInput { ctrl = ctrl, workData = new BtWorkData(1) }, new FireFxOutput());
            // The null-conditional turns a missing bullet into a failed assertion instead of an
            // exception.
            Assert.Same(far, ctrl.last?.target);
            ctrl.last?.Dispose();
            foreach (var id in new long[] { 0x770a, 0x770b, 0x770c }) BridgeCallEntity.Dispose(id);
            SceneCenter.aoi = aoi;
        }

        // A falling bullet starts its fall where it is
        [Fact]
        public void Fall_StartsFromTheBullet()
        {
            // Sets up LuaManager and the module loader before any bullet is created.
            GameAiWorld.Lua();
            var fall = new BulletAct_Fall { speed = 1 };
            IBullet bullet = new Bullet(new FireFxRoot(), fall);
            // The input below carries no elapsed time, so after one Update the bullet should still
            // be at height 10. Any other position would mean the fall began somewhere else.
            bullet.MoveTo(new Vector3(0, 10, 0));
            fall.Update(new BulletInput { bullet = bullet, workData = new BtWorkData(1) }, new BulletOutput());
            Assert.Equal(new Vector3(0, 10, 0), bullet.position);
        }
    }
}
