using System.Collections.Generic;
using System.Linq;
using game.ai.machine;
using mono.ui.elements;
using mono.ui.map;
using pure.physic;
using pure.ui;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace tests.mono
{
    public class ComponentTests
    {
        static GroupIndexVisible Group(bool maskable, out GameObject[] elements)
        {
            var go = new GameObject("group");
            var group = go.AddComponent<GroupIndexVisible>();
            elements = new GameObject[3];
            for (var i = 0; i < elements.Length; i++)
            {
                elements[i] = new GameObject("e" + i);
                elements[i].transform.SetParent(go.transform);
            }
            group.elements = elements;
            if (maskable)
            {
                typeof(GroupIndexVisible).BaseType.GetField("_maskable", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(group, true);
            }
            return group;
        }

        // A UI component over its _Dll base shows the element chosen by index and tells
        // listeners its name; the same index again tells nobody.
        [Fact]
        public void GroupShowsTheChosenElement()
        {
            var group = Group(false, out var elements);
            var told = new List<string>();
            group.AddListener(told.Add);

            ((IValueField<int>)group).SetValue(2);
            ((IValueField<int>)group).SetValue(2);
            Assert.Equal(new[] { false, false, true }, new[] { elements[0].activeSelf, elements[1].activeSelf, elements[2].activeSelf });
            Assert.Equal(new[] { "group" }, told);
            Assert.Equal("e2", ((IValueField<string>)group).GetValue());

            // An unknown name hides every element.
            ((IValueField<string>)group).SetValue("none");
            Assert.False(elements[2].activeSelf);
            Assert.Equal(string.Empty, ((IValueField<string>)group).GetValue());
        }

        // In mask mode bit i of the index shows element i.
        [Fact]
        public void MaskedGroupShowsEveryElementOfTheMask()
        {
            var group = Group(true, out var elements);
            group.selectedIndex = 5;
            Assert.Equal(new[] { true, false, true }, new[] { elements[0].activeSelf, elements[1].activeSelf, elements[2].activeSelf });
        }

        // A gradient text under a canvas draws each glyph's quad, red (time 0) along its
        // bottom edge and blue (time 1) along its top, in every fill mode.
        [Theory]
        [InlineData(GradientText.FillMode.Single)]
        [InlineData(GradientText.FillMode.Line)]
        [InlineData(GradientText.FillMode.All)]
        public void GradientTextPaintsGlyphsBottomToTop(GradientText.FillMode mode)
        {
            var canvas = new GameObject("canvas", typeof(RectTransform), typeof(Canvas));
            T Make<T>() where T : UnityEngine.UI.Text
            {
                var t = new GameObject(typeof(T).Name, typeof(RectTransform)).AddComponent<T>();
                t.transform.SetParent(canvas.transform, false);
                t.rectTransform.sizeDelta = new Vector2(200, 40);
                t.text = "GOLD";
                return t;
            }
            // a plain text's four glyph quads first (graphics share one worker mesh, so one a frame)
            var plain = Make<UnityEngine.UI.Text>();
            Player.RunFrame(0.1f);
            Vector3[] p = plain.canvasRenderer.mesh.vertices;
            var text = Make<GradientText>();
            text.fillMode = mode;
            var g = new Gradient();
            g.colorKeys = new[] { new GradientColorKey(Color.red, 0), new GradientColorKey(Color.blue, 1) };
            text.gradient = g;
            Player.RunFrame(0.1f);

            // the same 16 corners, in some order
            Vector3[] v = text.canvasRenderer.mesh.vertices;
            Color[] c = text.canvasRenderer.mesh.colors;
            Assert.Equal(16, p.Length);
            Assert.Equal(p.OrderBy(x => x.x).ThenBy(x => x.y), v.OrderBy(x => x.x).ThenBy(x => x.y));
            var bottom = p.Min(x => x.y);
            for (var i = 0; i < v.Length; i++) Assert.Equal(v[i].y == bottom ? Color.red : Color.blue, c[i]);
            Object.Destroy(canvas);
        }

        // A route dot is a dotSize square centred on its point. With no camera control
        // the map point is zero, so the dot sits at the pivot of the 200 x 100 rect, (100, 50).
        [Fact]
        public void MapMovePathDotIsDotSizeWideAroundItsPoint()
        {
            var canvas = new GameObject("canvas", typeof(RectTransform), typeof(Canvas));
            var path = new GameObject("path", typeof(RectTransform)).AddComponent<MapMovePath>();
            path.transform.SetParent(canvas.transform, false);
            path.rectTransform.sizeDelta = new Vector2(200, 100);
            path.control = canvas.AddComponent<MapControl>();
            path.sprite = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
            path.dotSize = 10;
            HostTaskManager.GotoPosition(Vector3.zero);
            HostTaskManager.Peek().paths = new[] { new NavCppPath { paths = new[] { new PathPoint(), new PathPoint { x = 1 } } } };
            path.Tick(0);
            Player.RunFrame(0.1f);
            HostTaskManager.ClearTask();

            var xs = path.canvasRenderer.mesh.vertices.Select(v => v.x).ToArray();
            Assert.Equal((95f, 105f), (xs.Min(), xs.Max()));
            Object.Destroy(canvas);
        }

        // The submit key on a selected clickable gives plain event data, and it clicks.
        [Fact]
        public void ExtraClickableClicksOnSubmit()
        {
            var click = new GameObject("button").AddComponent<dorlabex.UI.ExtraClickable>();
            var told = new List<string>();
            click.AddListener(told.Add);
            click.OnSubmit(new UnityEngine.EventSystems.BaseEventData(null));
            Assert.Equal(new[] { "button" }, told);
            Object.Destroy(click.gameObject);
        }
    }
}
