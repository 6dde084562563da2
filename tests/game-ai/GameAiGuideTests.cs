using game.ai.machine;
using game.lua;
using game.manager;
using game.mono.area;
using game.mono.mono;
using game.mono.range;
using game.ui;
using UnityEngine;
using Xunit;

namespace tests.game_ai
{
    [Collection("game-ai")]
    public class GameAiGuideTests
    {
        class Region : Region_Dll { }
        class Area : EventArea_Dll { }
        class GuideRange : MapGuideRange_Dll { }
        class GuidePath : MapGuidePath_Dll { }
        class TileNav : game.physic.NavTile_Dll { }

        /// A map guide that points at a spot of any scene.
        class Spot : PathGuide
        {
            public Vector3 at;
            public Spot() : base(0x62, -1) { }
            public override bool TryGetPosition(GuideType type, out Vector3 position) { position = at; return true; }
            public override void OnEnterScene() { }
        }

        // A guide Lua sets to a region of this scene points the player at the region's
        // middle until the player gets there
        [Fact]
        public void RegionGuide_PointsAtTheRegionUntilReached()
        {
            var host = GameAiWorld.Create(0x7801);
            var follow = SceneCenter.followTarget;
            SceneCenter.followTarget = host;
            var go = new GameObject("region");
            go.transform.position = new Vector3(20, 0, 10);
            var region = go.AddComponent<Region>();
            region.id = 0x51;
            region.area = go.AddComponent<Area>();
            go.AddComponent<GuideRange>().arriveRange = 3;
            try
            {
                PathGuideManager.GotoRegion(0x61, 1, 0x51);
                Assert.True(PathGuideManager.TryFindLocation(GuideType.Map, out var at));
                Assert.Equal(new Vector3(20, 0, 10), at);
                host.MoveTo(new Vector3(19, 0, 9));
                Assert.False(PathGuideManager.TryFindLocation(GuideType.Map, out _));
            }
            finally
            {
                PathGuideManager.RemoveGuide(0x61);
                SceneCenter.followTarget = follow;
                Object.DestroyImmediate(go);
                BridgeCallEntity.Dispose(0x7801);
            }
        }

        // A guide path drawn on the map is redrawn, gone, once the spot moves where no path leads
        [Fact]
        public void GuidePath_SpotOffTheNav_RedrawsWithoutThePath()
        {
            var nav = new GameObject("nav");
            nav.SetActive(false);
            nav.AddComponent<TileNav>().storeData = tests.native.NativeLibraryTests.WalledGrid();
            nav.SetActive(true);
            var host = GameAiWorld.Create(0x7802);
            host.Attach<game.ai.auxliliary.Aux_Host>(new game.ai.auxliliary.Aux_Host());
            host.navLayer = 0;
            host.MoveTo(new Vector3(0.5f, 0, 0.5f));
            var follow = SceneCenter.followTarget;
            SceneCenter.followTarget = host;
            var spot = new Spot { at = new Vector3(4.5f, 0, 0.5f) };
            PathGuideManager.Add(spot);
            var path = new GameObject("guide", typeof(RectTransform)).AddComponent<GuidePath>();
            path.minDistance = 1;
            var redraws = 0;
            path.RegisterDirtyVerticesCallback(() => redraws++);
            try
            {
                ((global::pure.ticker.ITicker)path).Tick(10);
                Assert.Equal(1, redraws);
                spot.at = new Vector3(20, 0, 20);
                ((global::pure.ticker.ITicker)path).Tick(20);
                Assert.Equal(2, redraws);
            }
            finally
            {
                PathGuideManager.RemoveGuide(0x62);
                SceneCenter.followTarget = follow;
                Object.DestroyImmediate(path.gameObject);
                Object.DestroyImmediate(nav);
                BridgeCallEntity.Dispose(0x7802);
            }
        }
    }
}
