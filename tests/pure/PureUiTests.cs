using System.Collections.Generic;
using pure.lua;
using pure.ui;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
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

        // A UGUI base builds its mesh: one quad per star, the active ones from the lit sprite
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

        // a star row whose sprite is not set yet goes through the layout passes with size 0 (both
        // passes read the null sprite's rect)
        [Fact]
        public void PStar_LayoutWithoutSpriteIsEmpty()
        {
            var stars = new GameObject("stars", typeof(RectTransform)).AddComponent<Stars>();
            stars.alignMode = PStar_Dll.AlignMode.Assign;
            stars.CalculateLayoutInputHorizontal();
            stars.CalculateLayoutInputVertical();
            Assert.Equal(Vector2.zero, new Vector2(stars.preferredWidth, stars.preferredHeight));
        }

        public class RepeatImage : PRepeatImage_Dll
        {
            public void Fill(VertexHelper vh) => OnPopulateMesh(vh);
        }

        // a vertical bordered strip with spaced center tiles: the left side strips reach the top
        // border (they were counted with the interval but stepped without it, so half was missing)
        [Fact]
        public void PRepeatImage_SideStripsSpanTheHeight()
        {
            var go = new GameObject("repeat", typeof(RectTransform));
            ((RectTransform)go.transform).sizeDelta = new Vector2(30, 100);
            var img = go.AddComponent<RepeatImage>();
            img.sprite = Sprite.Create(new Texture2D(30, 30), new Rect(0, 0, 30, 30), Vector2.zero, 100, 0,
                SpriteMeshType.FullRect, new Vector4(10, 10, 10, 10));
            img.direction = PRepeatImage_Dll.Direction.Vertical;
            img.fillCenter = true;
            img.interval = 10;
            var vh = new VertexHelper();
            img.Fill(vh);

            // left strips: quads from x 0 to 10 between the bottom and top borders (y 10..90 of the rect)
            var r = img.rectTransform.rect;
            float top = float.MinValue;
            var v = new UIVertex();
            for (int i = 0; i < vh.currentVertCount; i += 4)
            {
                vh.PopulateUIVertex(ref v, i);
                var min = v.position;
                vh.PopulateUIVertex(ref v, i + 2);
                var max = v.position;
                if (min.x == r.x && max.x == r.x + 10 && min.y >= r.y + 10 && max.y <= r.y + 90)
                    top = Mathf.Max(top, max.y - r.y);
            }
            Assert.Equal(90f, top, 3);
        }

        public class ColorGroup : UIColorGroup_Dll
        {
        }

        // the children of a colour group get the same tint as the group's own renderer (they had the
        // group colour multiplied in once more)
        [Fact]
        public void UIColorGroup_ChildrenGetTheGroupTint()
        {
            var go = new GameObject("group", typeof(RectTransform), typeof(CanvasRenderer));
            var child = new GameObject("child", typeof(RectTransform), typeof(CanvasRenderer));
            child.transform.SetParent(go.transform, false);
            var group = go.AddComponent<ColorGroup>();
            group.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            Assert.Equal(go.GetComponent<CanvasRenderer>().GetColor(), child.GetComponent<CanvasRenderer>().GetColor());
        }

        // a root canvas scaled by half (canvas space is not world space) holding a panel that
        // stretches with margins: 400x400, its centre 100 right of the canvas centre
        static RectTransform ScaledCanvasPanel(out RectTransform canvas)
        {
            canvas = (RectTransform)new GameObject("canvas", typeof(RectTransform), typeof(Canvas)).transform;
            canvas.sizeDelta = new Vector2(1000, 800);
            canvas.localScale = new Vector3(0.5f, 0.5f, 1);
            canvas.position = new Vector3(250, 200, 0);
            var panel = (RectTransform)new GameObject("panel", typeof(RectTransform)).transform;
            panel.SetParent(canvas, false);
            panel.anchorMin = Vector2.zero;
            panel.anchorMax = Vector2.one;
            panel.sizeDelta = new Vector2(-600, -400);
            panel.anchoredPosition = new Vector2(100, 0);
            return panel;
        }

        static void Near(Vector2 expected, Vector2 actual)
        {
            Assert.Equal(expected.x, actual.x, 3);
            Assert.Equal(expected.y, actual.y, 3);
        }

        static RectTransform Box(RectTransform parent, Vector2 size)
        {
            var box = (RectTransform)new GameObject("box", typeof(RectTransform)).transform;
            box.SetParent(parent, false);
            box.anchorMin = box.anchorMax = box.pivot = Vector2.zero;
            box.sizeDelta = size;
            return box;
        }

        // snapping to a point of root canvas space places the box there inside a nested panel, on
        // both axes and on one (the point was taken as a world point or as an inset from the panel)
        [Fact]
        public void RectTransformExtensions_SnapsInCanvasSpace()
        {
            var panel = ScaledCanvasPanel(out var canvas);
            var box = Box(panel, new Vector2(100, 50));
            box.Snap(new Vector2(300, 250), Vector2.zero);
            Near(new Vector2(300, 250), box.GetScreenBounds().position);

            box.anchoredPosition = Vector2.zero;
            box.Snap(new Vector2(320, 0), Vector2.zero, 0);
            Assert.Equal(320f, box.GetScreenBounds().x, 3);
            Object.DestroyImmediate(canvas.gameObject);
        }

        // the bounds of a box in another coordinate space keep its size and place (canvas space was
        // taken as world space)
        [Fact]
        public void RectTransformExtensions_BoundsInAnotherSpace()
        {
            var panel = ScaledCanvasPanel(out var canvas);
            var box = Box(panel, new Vector2(100, 50));
            box.anchoredPosition = new Vector2(20, 30);
            var layer = (RectTransform)new GameObject("layer", typeof(RectTransform)).transform;
            layer.SetParent(canvas, false);
            layer.anchorMin = Vector2.zero;
            layer.anchorMax = Vector2.one;
            layer.sizeDelta = Vector2.zero;
            // the panel's lower-left corner is at (400, 200) of the canvas, (-100, -200) from its centre
            var r = box.GetBounds(layer);
            Near(new Vector2(-80, -170), r.position);
            Near(new Vector2(100, 50), r.size);
            Object.DestroyImmediate(canvas.gameObject);
        }

        // Place keeps a position inside a stretched parent whose pivot is not the child's anchor (the
        // parent size came from its sizeDelta and the bounds from the parent's pivot)
        [Fact]
        public void RectTransformExtensions_PlaceInAStretchedParent()
        {
            var panel = ScaledCanvasPanel(out var canvas);
            panel.pivot = Vector2.zero;
            var child = (RectTransform)new GameObject("child", typeof(RectTransform)).transform;
            child.SetParent(panel, false);
            child.sizeDelta = new Vector2(40, 40);
            panel.Place(child, new Vector2(100, 50));
            Near(new Vector2(-100, -150), child.anchoredPosition);
            Object.DestroyImmediate(canvas.gameObject);
        }

        public class Tween : UITween_Dll
        {
        }

        // a tween set to play on awake moves its target from the first frame and puts it back when
        // disabled (it played with no targets, so nothing moved)
        [Fact]
        public void UITween_PlayOnAwakeMovesTheTarget()
        {
            var go = new GameObject("tween", typeof(RectTransform));
            go.SetActive(false);
            var rt = (RectTransform)go.transform;
            var tween = go.AddComponent<Tween>();
            tween.playOnAwake = true;
            tween.duration = 10;
            tween.datas = new[]
            {
                new UITweenData { parameter = UITweenParameter.X, mode = global::pure.utils.tween.TweenTargetMode.From, vector = new Vector3(100, 0, 0) }
            };
            go.SetActive(true);
            Player.RunFrame(0.02f);
            Assert.True(rt.anchoredPosition.x > 50, "x " + rt.anchoredPosition.x);
            go.SetActive(false);
            Assert.Equal(0f, rt.anchoredPosition.x, 3);
            Object.DestroyImmediate(go);
        }

        public class Disper : PixelDisperImage_Dll
        {
        }

        /// A pixel-disperse image in a new canvas whose extra channels are given.
        static Disper UnderCanvas(out GameObject canvas, AdditionalCanvasShaderChannels channels = AdditionalCanvasShaderChannels.None)
        {
            canvas = new GameObject("canvas", typeof(RectTransform), typeof(Canvas));
            canvas.GetComponent<Canvas>().additionalShaderChannels = channels;
            var go = new GameObject("disper", typeof(RectTransform));
            go.transform.SetParent(canvas.transform, false);
            return go.AddComponent<Disper>();
        }

        // a pixel-disperse image resized after its first build is built again at the new size
        [Fact]
        public void PixelDisperImage_ResizeRebuildsTheMesh()
        {
            var img = UnderCanvas(out var canvas);
            var rt = img.rectTransform;
            rt.sizeDelta = new Vector2(100, 100);
            img.sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
            img.Rebuild(CanvasUpdate.PreRender);
            rt.sizeDelta = new Vector2(200, 200);
            img.Rebuild(CanvasUpdate.PreRender);
            var right = float.MinValue;
            foreach (var v in img.canvasRenderer.mesh.vertices) right = Mathf.Max(right, v.x);
            Assert.Equal(rt.rect.xMax, right, 3);
            Object.DestroyImmediate(canvas);
        }

        // a pixel-disperse image made with no canvas above it awakes without an exception; under a
        // canvas it adds its uv channels to the ones the canvas had
        [Fact]
        public void PixelDisperImage_AwakeSetsTheCanvasChannelsIfAny()
        {
            var thrown = new List<string>();
            Application.LogCallback seen = (m, st, t) => { if (t == LogType.Exception && st.Contains("PixelDisperImage")) thrown.Add(m); };
            Application.logMessageReceived += seen;
            var go = new GameObject("disper", typeof(RectTransform));
            go.AddComponent<Disper>();
            Application.logMessageReceived -= seen;
            Assert.Empty(thrown);
            Object.DestroyImmediate(go);
            UnderCanvas(out var canvas, AdditionalCanvasShaderChannels.Normal);
            Assert.Equal(AdditionalCanvasShaderChannels.Normal | AdditionalCanvasShaderChannels.TexCoord1 | AdditionalCanvasShaderChannels.TexCoord2,
                canvas.GetComponent<Canvas>().additionalShaderChannels);
            Object.DestroyImmediate(canvas);
        }

        // a pixel-disperse image of a sprite packed in an atlas asks a layout for the sprite's size
        [Fact]
        public void PixelDisperImage_AtlasSpriteLaysOutAtItsOwnSize()
        {
            var img = UnderCanvas(out var canvas);
            img.sprite = Sprite.Create(new Texture2D(64, 32), new Rect(8, 8, 16, 8), Vector2.zero);
            Assert.Equal(16f, LayoutUtility.GetPreferredWidth(img.rectTransform), 3);
            Assert.Equal(8f, LayoutUtility.GetPreferredHeight(img.rectTransform), 3);
            Object.DestroyImmediate(canvas);
        }

        // a color set on a built pixel-disperse image tints its material
        [Fact]
        public void PixelDisperImage_ColorTintsTheMaterial()
        {
            var img = UnderCanvas(out var canvas);
            img.sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
            img.Rebuild(CanvasUpdate.PreRender);
            img.color = Color.red;
            img.Rebuild(CanvasUpdate.PreRender);
            Assert.Equal(Color.red, img.material.GetColor("_Color"));
            Object.DestroyImmediate(canvas);
        }
    }
}
