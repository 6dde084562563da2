/*
 * Checks a horizontal scroll view: drags replayed as one begin, move and end from a pointer at
 * zero must land on whole steps, and ScrollTo must centre a world point without leaving the
 * content. Make builds a 100-wide view whose content spans -50 to 450 in the view's space,
 * starting at anchored x 200.
 */
using game.ui;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace tests.game_bases
{
    public class ScrollRectTests
    {
        sealed class Scroll : ScrollRect_Dll
        {
        }

        // a 100x100 view over a 500 wide content whose left edge is at the view's left edge
        static Scroll Make(out RectTransform content)
        {
            var go = new GameObject("scroll", typeof(RectTransform));
            var scroll = go.AddComponent<Scroll>();
            content = new GameObject("content", typeof(RectTransform)).GetComponent<RectTransform>();
            content.SetParent(go.transform, false);
            content.sizeDelta = new Vector2(500, 100);
            content.anchoredPosition = new Vector2(200, 0);
            scroll.content = content;
            scroll.vertical = false;
            return scroll;
        }

        static void Drag(Scroll scroll, float dx)
        {
            var e = new PointerEventData(null) { position = Vector2.zero };
            scroll.OnBeginDrag(e);
            e.position = new Vector2(dx, 0);
            scroll.OnDrag(e);
            scroll.OnEndDrag(e);
        }

        // A drag ends on whole steps from where it began (2.6 steps round to 3), at most maxSteps.
        [Fact]
        public void DragEndsOnWholeSteps()
        {
            var scroll = Make(out var content);
            scroll.stepSize = new Vector2(50, 0);
            Drag(scroll, -130);
            Assert.Equal(50, content.anchoredPosition.x, 3);

            scroll.stepSize = new Vector2(10, 0);
            scroll.maxSteps = 5;
            // This drag starts from the 50 left by the first one; 13 steps of 10 are capped at 5,
            // so 50 - 50 = 0.
            Drag(scroll, -130);
            Assert.Equal(0, content.anchoredPosition.x, 3);
        }

        // ScrollTo centres the point, but not past the content's far edge.
        [Fact]
        public void ScrollToCentresInsideTheBounds()
        {
            var scroll = Make(out var content);
            var changes = 0;
            scroll.onValueChanged.AddListener(_ => changes++);
            scroll.ScrollTo(new Vector3(300, 0, 0));
            // Centring world x 300 moves the content by -300 to -100, spanning -350 to 150, so the
            // normalized value is (-50 + 350) / (500 - 100) = 0.75.
            Assert.Equal(-100, content.anchoredPosition.x, 3);
            Assert.Equal(0.75f, scroll.horizontalNormalizedPosition, 3);

            scroll.ScrollTo(content.TransformPoint(new Vector3(240, 0, 0)));
            // Local 240 is now world 140; centring it needs -240, but the right edge at x + 250
            // must stay at or past the view's edge 50, so x stops at -200.
            Assert.Equal(-200, content.anchoredPosition.x, 3);
            Assert.Equal(2, changes);
        }
    }
}
