using System.Collections.Generic;
using System.Linq;
using mono.ui.elements;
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

        // job 50: a UI component over its _Dll base shows the element chosen by index and tells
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

        // job 50: a gradient text under a canvas draws each glyph's quad, red (time 0) along its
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
    }
}
