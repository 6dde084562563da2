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

        // A guide Lua sets to a region of this scene points the player at the region's
        // middle until the player gets there
        [Fact]
        public void RegionGuide_PointsAtTheRegionUntilReached()
        {
            var host = GameAiWorld.Create(0x7801);
            var follow = SceneCenter.followTarget;
            // The guide measures from the follow target, so the host stands in for the player; the
            // old target is restored in finally.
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
                // (19, 0, 9) is √2 ≈ 1.41 from the region's middle, inside arriveRange 3, so the
                // guide counts as reached.
                host.MoveTo(new Vector3(19, 0, 9));
                Assert.False(PathGuideManager.TryFindLocation(GuideType.Map, out _));
            }
            finally
            {
                // Cleanup sits in finally because the tests in the "game-ai" collection share
                // static guide and scene state.
                PathGuideManager.RemoveGuide(0x61);
                SceneCenter.followTarget = follow;
                Object.DestroyImmediate(go);
                BridgeCallEntity.Dispose(0x7801);
            }
        }
    }
}
