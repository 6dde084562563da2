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

        /// Runs body with the player at (0.5, 0, 0.5) on the walled grid, a map guide to a spot at
        /// (4.5, 0, 0.5), and a guide path on a map drawn at 100 pixels a metre.
        static void WithGuidePath(System.Action<GuidePath, Spot> body)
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
            var ctrl = SceneCenter.camCtrl;
            var cam = new GameObject("cam").AddComponent<global::mono.persp.CameraSetting>();
            cam.pixelPerUnit = 0.01f;
            SceneCenter.camCtrl = cam;
            var spot = new Spot { at = new Vector3(4.5f, 0, 0.5f) };
            PathGuideManager.Add(spot);
            var canvas = new GameObject("canvas", typeof(RectTransform), typeof(Canvas));
            canvas.AddComponent<global::mono.ui.map.MapControl>();
            var go = new GameObject("guide", typeof(RectTransform));
            go.transform.SetParent(canvas.transform, false);
            var path = go.AddComponent<GuidePath>();
            path.minDistance = 1;
            try
            {
                body(path, spot);
            }
            finally
            {
                PathGuideManager.RemoveGuide(0x62);
                SceneCenter.followTarget = follow;
                SceneCenter.camCtrl = ctrl;
                Object.DestroyImmediate(canvas);
                Object.DestroyImmediate(cam.gameObject);
                Object.DestroyImmediate(nav);
                BridgeCallEntity.Dispose(0x7802);
            }
        }

        // A guide path drawn on the map is redrawn, gone, once the spot moves where no path leads
        [Fact]
        public void GuidePath_SpotOffTheNav_RedrawsWithoutThePath()
        {
            WithGuidePath((path, spot) =>
            {
                var redraws = 0;
                path.RegisterDirtyVerticesCallback(() => redraws++);
                ((global::pure.ticker.ITicker)path).Tick(10);
                Assert.Equal(1, redraws);
                spot.at = new Vector3(20, 0, 20);
                ((global::pure.ticker.ITicker)path).Tick(20);
                Assert.Equal(2, redraws);
            });
        }

        // Shifted down 150, the path climbs from y -100 to 300 over the wall and back down; on a
        // rect 100 high both climbs are cut at its bottom and top edges, so no quad leaves the rect
        [Fact]
        public void GuidePath_SegmentsCrossingTheRect_AreCutAtBothEdges()
        {
            WithGuidePath((path, spot) =>
            {
                path.rectTransform.pivot = Vector2.zero;
                path.rectTransform.sizeDelta = new Vector2(1000, 100);
                path.offset = new Vector2(0, 150);
                path.thickness = 1;
                path.shape = global::pure.ui.ImageShape.Rect;
                path.sprite = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
                ((global::pure.ticker.ITicker)path).Tick(10);
                UnityEngine.StandIn.Player.RunFrame(0.1f);
                var verts = path.canvasRenderer.mesh.vertices;
                Assert.Equal(8, verts.Length);
                Assert.All(verts, v => Assert.InRange(v.y, -1f, 101f));
            });
        }
    }
}
