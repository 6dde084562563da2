using pure.ui;
using UnityEngine;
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
    }
}
