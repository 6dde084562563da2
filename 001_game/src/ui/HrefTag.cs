/*
 * Parse finds a link, appends its shown text to the full string and keeps where that text starts
 * and how many characters it has. FillTextMesh turns those characters into rects from the mesh,
 * taking four vertices per character from index character × 4. HitTest checks a point against the
 * rects. There is no asset, so loading ends at once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace game.ui
{
    /// <summary>
    /// Rich-text link, &lt;a href=...&gt;text&lt;/a&gt;: the text is shown, and a click on its
    /// characters hands the href to the host's listeners.
    /// </summary>
    internal class HrefTag : ITextTag
    {
        /// <summary>
        /// Group 1 is the href, group 2 the text shown.
        /// </summary>
        private static readonly Regex reg_href = new Regex("<a[ \\t]+href=[\"]*([^\">]*)[\"]*[^>]*>([^<]*)</a>");

        private int _start;
        private int _length;
        private string _href;
        private readonly List<Rect> _rects = new List<Rect>();

        string ITextTag.data => _href;

        bool ITextTag.isAssetReady => true;

        void ITextTag.SetHost(PRichText_Dll field)
        {
        }

        bool ITextTag.Parse(string str, ref int pos, StringBuilder full)
        {
            // The match runs over the whole of str; pos only tells where the shown text starts in
            // full.
            var m = reg_href.Match(str);
            if (!m.Success) return false;
            _href = m.Groups[1].Value;
            var text = m.Groups[2].Value;
            full.Append(HtmlParser.ReplaceSpace(text));
            _start = pos;
            _length = text.Length;
            // pos advances by the length of the text as matched, before any space replacement.
            pos += text.Length;
            return true;
        }

        /// <summary>
        /// Keeps the rect of each of its characters' quads for the hit test.
        /// </summary>
        void ITextTag.FillTextMesh(VertexHelper toFill)
        {
            _rects.Clear();
            var v = new UIVertex();
            for (var i = _start; i < _start + _length; i++)
            {
                // Characters whose quad lies past the mesh's vertices get no rect, and the loop
                // stops there.
                if (i * 4 + 3 >= toFill.currentVertCount) break;
                // The min and max seeds make the first vertex set both corners.
                Vector2 min = Vector2.one * float.MaxValue, max = Vector2.one * float.MinValue;
                for (var k = 0; k < 4; k++)
                {
                    toFill.PopulateUIVertex(ref v, i * 4 + k);
                    min = new Vector2(Mathf.Min(min.x, v.position.x), Mathf.Min(min.y, v.position.y));
                    max = new Vector2(Mathf.Max(max.x, v.position.x), Mathf.Max(max.y, v.position.y));
                }
                _rects.Add(Rect.MinMaxRect(min.x, min.y, max.x, max.y));
            }
        }

        void ITextTag.FillGraphic()
        {
        }

        void ITextTag.FillMovie(RectTransform container)
        {
        }

        bool ITextTag.HitTest(Vector2 position)
        {
            foreach (var r in _rects)
            {
                // The position must be in the same space as the mesh vertices for this test to
                // hold.
                if (r.Contains(position)) return true;
            }
            return false;
        }

        IEnumerator ITextTag.LoadAsset()
        {
            yield break;
        }

        void ITextTag.Exit()
        {
            _rects.Clear();
        }
    }
}
