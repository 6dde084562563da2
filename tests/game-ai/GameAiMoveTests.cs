using System.Threading;
using game.ai.auxliliary;
using System.Threading.Tasks;
using dorlabex.ai.entity;
using game.ai.entity;
using game.ai.firefx;
using game.ai.runner;
using game.lua;
using game.mono.data;
using game.physic;
using mono.scene;
using pure.scene.nav.edit;
using pure.scene.nav.serialize;
using pure.behavior;
using pure.stateMachine.machine;
using pure.utils.animation;
using UnityEngine;
using Xunit;

namespace tests.game_ai
{
    [Collection("game-ai")]
    public class GameAiMoveTests
    {
        class TileNav : NavTile_Dll { }

        /// Chases the target itself and arrives within half a metre of it.
        class Goal : IDestinyCaculator, IArriveDeterminat
        {
            public IModelEntity self, target;
            public Vector3 Caculate(ChaseRetry retry) => target.position;
            public bool IsArrive() => (self.position - target.position).magnitude < 0.5f;
            public void PathDestiniy(Vector3 dst) { }
        }

        /// A 5 x 5 grid of 1 m tiles with a wall on column 2 from row 0 to row 3, as the nav
        /// baker writes it.
        static GameObject WalledNav()
        {
            var go = new GameObject("nav");
            go.SetActive(false);
            go.AddComponent<TileNav>().storeData = tests.native.NativeLibraryTests.WalledGrid();
            go.SetActive(true);
            return go;
        }

        // A chasing NPC finds its way round a wall of the tile nav scene to its target
        [Fact]
        public void Chase_GoesRoundTheWallToTheTarget()
        {
            var nav = WalledNav();
            GameObject body = null;
            var npc = GameAiWorld.CreateNpc(0x7601, new Vector3(0.5f, 0, 0.5f), Relation.Enemy, n =>
            {
                body = n.gameObject;
                n.physicData.speedData = new[] { new SpeedData { mode = ActionMode.Idle, speed = 4, weight = 1 } };
            });
            // the model the renderer shows carries the physics data
            body.SetActive(true);
            npc.GetAttach<Aux_Physic>().ChangeModel(body);
            var target = GameAiWorld.Create(0x7602);
            target.MoveTo(new Vector3(4.5f, 0, 0.5f));
            var goal = new Goal { self = npc, target = target };
            var run = ChaseRunner.Get().Set(npc, target).SetDestinyCalculator(goal).SetReachCheck(goal).Set(1, 1, false);
            run.Enter();
            var highest = 0f;
            for (var i = 1; i < 200 && !run.Done; i++)
            {
                GameAiWorld.Frame(i * 0.05);
                run.Tick(i * 0.05);
                highest = Mathf.Max(highest, npc.position.z);
                Thread.Sleep(1);
            }

            Assert.True(run.Done);
            Assert.True(goal.IsArrive());
            Assert.True(highest > 3.5f);
            run.Exit();
            BridgeCallEntity.Dispose(0x7601);
            BridgeCallEntity.Dispose(0x7602);
            Object.DestroyImmediate(nav);
        }

        // Going back to an auto-fight centre off the nav scene finds no path: the node ends and
        // the entity stops its running animation; a walk back stopped on the way stops it too
        [Fact]
        public void AutoBackCenter_StopsRunningWhenItEnds()
        {
            GameAiWorld.Serve("auto_fight_bridge", "return { getRange = function() return 10 end }");
            var floor = new GameObject("floor");
            floor.SetActive(false);
            floor.AddComponent<NaviMesh>().storeData = new NavMeshEncoder(tests.pure.PureNavTests.Floor(), 0).Encode();
            floor.SetActive(true);
            var npc = GameAiWorld.CreateNpc(0x7606, new Vector3(9.5f, 0, 0.5f), Relation.Ally);
            try
            {
                npc.SetAutoCenter(new Vector3(30, 0, 0.5f));
                var input = new CpxInput { workData = new BtWorkData(1), entity = npc, now = 1 };
                Assert.Equal(BehaviorStatus.Success, new ClientAct_AutoBackCenter().Update(input, new CpxOutput()));
                Assert.Equal(0f, npc.animCollection.main[AnimatorType.IsRunning].value);

                npc.SetAutoCenter(new Vector3(0.5f, 0, 9.5f));
                var back = new ClientAct_AutoBackCenter();
                input.workData = new BtWorkData(1);
                Assert.Equal(BehaviorStatus.Running, back.Update(input, new CpxOutput()));
                Assert.Equal(1f, npc.animCollection.main[AnimatorType.IsRunning].value);
                back.Stop(input, new CpxOutput());
                Assert.Equal(0f, npc.animCollection.main[AnimatorType.IsRunning].value);
            }
            finally
            {
                BridgeCallEntity.Dispose(0x7606);
                Object.DestroyImmediate(floor);
            }
        }

        // On a dynamic nav scene turned a quarter round, an entity's orientation is kept
        // in the scene's own space, as the scene turns orientations
        [Fact]
        public void DynamicNavScene_TurnsTheOrientationIntoItsSpace()
        {
            var g = new NavGeometry();
            foreach (var p in new[] { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(10, 0, 10), new Vector3(0, 0, 10) })
                g.AddVertics(new NavVertex(p));
            g.Trianglize();
            var go = new GameObject("deck");
            go.SetActive(false);
            go.transform.rotation = Quaternion.Euler(0, 90, 0);
            var mesh = go.AddComponent<NaviMesh>();
            mesh.layer = 9;
            mesh.type = NavType.Dynamic;
            mesh.storeData = new NavMeshEncoder(g, 0).Encode();
            go.SetActive(true);
            var e = GameAiWorld.Create(0x7603);
            try
            {
                e.navLayer = 9;
                e.orientation = 90;
                Assert.True(Mathf.Abs(Mathf.Repeat(e.localOrient - mesh.navScene.WorldToLocalOrient(90) + 180, 360) - 180) < 0.01f);
            }
            finally
            {
                BridgeCallEntity.Dispose(0x7603);
                Object.DestroyImmediate(go);
            }
        }

        /// The first update of a skill node for the host, as the skill runner gives it.
        static BehaviorStatus Start(FirefxAction node, IModelEntity host) =>
            node.Update(new FireFxInput { ctrl = new FxFireRunner(host, new FireFxRoot()), workData = new BtWorkData(1) }, new FireFxOutput());

        // A random curve for a host standing in the wall, where every ray stops at once, still
        // ends its path instead of looping forever
        [Fact]
        public void RandomCurve_EndsForAHostBoxedIn()
        {
            var nav = WalledNav();
            var npc = GameAiWorld.CreateNpc(0x7603, new Vector3(2.5f, 0, 1.5f), Relation.Enemy);
            var curve = new FireFxAct_RandomCurve { duration = 1, speed = 2, radius = 3 };
            try
            {
                Assert.True(Task.Run(() => Start(curve, npc)).Wait(5000));
            }
            finally
            {
                BridgeCallEntity.Dispose(0x7603);
                Object.DestroyImmediate(nav);
            }
        }

        // A crowd-avoiding walk told to block at its end keeps walking its last leg after
        // sidesteps have added up past its length, while the point is still ahead of it
        [Fact]
        public void RvoWalk_BlockedAtEndIsNotDoneShortOfTheEnd()
        {
            var e = GameAiWorld.Create(0x7605);
            var run = MoveRunner_RVO.Get();
            try
            {
                e.speed = 1;
                run.Set(e);
                run.blockAtEnd = true;
                run.Preset(new[] { new Vector3(10, 0, 0) }, 0);
                run.Enter();
                e.MoveTo(new Vector3(4, 0, 6));
                run.Tick(1);
                e.MoveTo(new Vector3(8, 0, 0));
                run.Tick(2);
                Assert.False(run.Done);
            }
            finally
            {
                run.Exit();
                BridgeCallEntity.Dispose(0x7605);
            }
        }

        // The move watcher keeps waiting while the host has no move operation
        [Fact]
        public void IOMoveWatcher_WaitsForAMove()
        {
            var npc = GameAiWorld.CreateNpc(0x7604, Vector3.zero, Relation.Enemy);
            Assert.Equal(BehaviorStatus.Running, Start(new FireFxAct_IOMoveWatcher(), npc));
            BridgeCallEntity.Dispose(0x7604);
        }
    }
}
