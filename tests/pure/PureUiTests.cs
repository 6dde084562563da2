using System.Collections.Generic;
using pure.lua;
using pure.ui;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace tests.pure
{
    [Collection("pure")]
    public class PureUiTests
    {
        public class Stars : PStar_Dll
        {
            public void Fill(VertexHelper vh) => OnPopulateMesh(vh);
        }

        public class Poly : PPolyImage_Dll
        {
            public void Fill(VertexHelper vh) => OnPopulateMesh(vh);
        }

        public class Blend : PImageBlendMode_Dll
        {
        }

        public class Numbers : NumberField_Dll
        {
        }

        static Poly RoundPoly(Vector2 skew)
        {
            var go = new GameObject("poly", typeof(RectTransform));
            var rt = (RectTransform)go.transform;
            rt.pivot = Vector2.zero;
            rt.sizeDelta = new Vector2(100, 100);
            var poly = go.AddComponent<Poly>();
            poly.sprite = Sprite.Create(new Texture2D(32, 32), new Rect(0, 0, 32, 32), Vector2.zero);
            poly.shape = ImageShape.Round;
            poly.skew = skew;
            return poly;
        }

        static Vector3 Mean(VertexHelper vh, int from)
        {
            var sum = Vector3.zero;
            var v = new UIVertex();
            for (int i = from; i < vh.currentVertCount; i++)
            {
                vh.PopulateUIVertex(ref v, i);
                sum += v.position;
            }
            return sum / (vh.currentVertCount - from);
        }

        // job 25: a UGUI base builds its mesh: one quad per star, the active ones from the lit sprite
        [Fact]
        public void PStar_BuildsOneQuadPerStar()
        {
            var go = new GameObject("stars", typeof(RectTransform));
            var stars = go.AddComponent<Stars>();
            ((RectTransform)go.transform).sizeDelta = new Vector2(200, 40);
            var tex = new Texture2D(64, 32);
            stars.baseSprite = Sprite.Create(tex, new Rect(0, 0, 32, 32), Vector2.zero);
            stars.sprite = Sprite.Create(tex, new Rect(32, 0, 32, 32), Vector2.zero);
            stars.countStar = 5;
            ((IValueField<int>)stars).SetValue(3);
            Assert.Equal(3, ((IValueField<int>)stars).GetValue());

            var vh = new VertexHelper();
            stars.Fill(vh);
            Assert.Equal(5 * 4, vh.currentVertCount);

            stars.sprite = null;
            vh.Clear();
            stars.Fill(vh);
            Assert.Equal(0, vh.currentVertCount);
        }

        // A skewed round image keeps its rim around the centre vertex, and the ring sits where the
        // disc does; a pie of 8 edges filled 0.3 draws three whole wedges, none of them degenerate.
        [Fact]
        public void PolyImage_RoundMesh_FollowsSkewAndFill()
        {
            var poly = RoundPoly(new Vector2(20, 0));
            poly.numEdge = 8;
            var vh = new VertexHelper();
            poly.Fill(vh);
            var centre = new UIVertex();
            vh.PopulateUIVertex(ref centre, 0);
            var rim = Mean(vh, 2);
            Assert.Equal(centre.position.x, rim.x, 3);
            Assert.Equal(centre.position.y, rim.y, 3);

            poly.fillCenter = false;
            vh.Clear();
            poly.Fill(vh);
            var ring = Mean(vh, 0);
            Assert.Equal(centre.position.x, ring.x, 3);
            Assert.Equal(centre.position.y, ring.y, 3);

            poly.fillCenter = true;
            poly.fillAmount = 0.3f;
            vh.Clear();
            poly.Fill(vh);
            var tris = new List<UIVertex>();
            vh.GetUIVertexStream(tris);
            Assert.Equal(3 * 3, tris.Count);
            for (int i = 0; i < tris.Count; i += 3)
            {
                var a = tris[i + 1].position - tris[i].position;
                var b = tris[i + 2].position - tris[i].position;
                Assert.True(Mathf.Abs(a.x * b.y - a.y * b.x) > 1f);
            }
            Object.Destroy(poly.gameObject);
        }

        // Setting the fill back to the value the last mesh was built with, before the next build,
        // is kept, not dropped for the per-edge segment cached by that build.
        [Fact]
        public void PolyImage_FillAmount_KeepsTheLastValueSet()
        {
            var poly = RoundPoly(Vector2.zero);
            poly.fillAmount = 0.5f;
            poly.Fill(new VertexHelper());
            poly.fillAmount = 0.3f;
            poly.fillAmount = 0.5f;
            Assert.Equal(0.5f, poly.GetValue());
            Object.Destroy(poly.gameObject);
        }

        // The blend mode writes into its own copy: the material it is given keeps its shader and
        // queue, and a new base material gets the additive shader too.
        [Fact]
        public void ImageBlendMode_LeavesTheGivenMaterialAlone()
        {
            var poly = RoundPoly(Vector2.zero);
            var blend = poly.gameObject.AddComponent<Blend>();
            var shared = new Material(Shader.Find("UI/Default"));
            var used = blend.GetModifiedMaterial(shared);
            Assert.Equal("UI/Default", shared.shader.name);
            Assert.Equal(2000, shared.renderQueue);
            Assert.Equal("Pure/UI/Additive", used.shader.name);
            Assert.Equal(3000, used.renderQueue);

            var other = new Material(Shader.Find("UI/Default"));
            Assert.Equal("Pure/UI/Additive", blend.GetModifiedMaterial(other).shader.name);
            Object.Destroy(poly.gameObject);
        }

        // A pressable that is not interactable neither presses nor releases; a press that was
        // sent is released even when the control turns non-interactable while held.
        [Fact]
        public void Pressable_FollowsInteractable()
        {
            var go = new GameObject("press", typeof(RectTransform));
            var press = go.AddComponent<PPressable_Dll.Runtime>();
            var heard = new List<bool>();
            press.AddListener((n, on) => heard.Add(on));
            var left = new PointerEventData(null) { button = PointerEventData.InputButton.Left };

            press.interactable = false;
            press.OnPointerDown(left);
            press.OnPointerUp(left);
            Assert.Empty(heard);

            press.interactable = true;
            press.OnPointerDown(left);
            press.interactable = false;
            press.OnPointerUp(left);
            Assert.Equal(new[] { true, false }, heard);
            Object.Destroy(go);
        }

        // A Sudden change moves the target with the value, so the Lua pair reports the new number.
        [Fact]
        public void NumberField_Sudden_ReportsTheNewTarget()
        {
            var go = new GameObject("numbers", typeof(RectTransform));
            var field = go.AddComponent<Numbers>();
            field.changeMode = NumberField_Dll.NumberChangeMode.Sudden;
            field.value = 5;
            var pair = ((IValueField<LuaStruct<long, long>>)field).GetValue();
            Assert.Equal(5, pair.value0);
            Assert.Equal(5, pair.value1);
            Object.DestroyImmediate(go);
        }
    }
}
