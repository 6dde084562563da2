/*
 * Recognises a color tag for the rich-text parser. Parse looks for the first <color...>...</color>
 * anywhere in the input, not at pos; on a match it appends the whole input, with spaces replaced
 * by HtmlParser.ReplaceSpace, and returns true. The other tag members are empty: no data, assets
 * always ready, no hits.
 */
using System.Text;
using System.Text.RegularExpressions;
using pure.ui;
using UnityEngine;
using UnityEngine.UI;

namespace game.ui
{
    internal class ColorTag : ITextTag
    {
        private static readonly Regex reg = new Regex(@"<color([^>]*)>([^<]*)</color>");

        string ITextTag.data => string.Empty;

        bool ITextTag.isAssetReady => true;

        void ITextTag.SetHost(PRichText_Dll field)
        {
        }

        bool ITextTag.Parse(string str, ref int pos, StringBuilder full)
        {
            var m = reg.Match(str);
            if (!m.Success)
                return false;
            full.Append(HtmlParser.ReplaceSpace(str));
            // Only the inner text's length counts, so '<color=x>hi</color>' moves pos forward by
            // 2.
            pos += m.Groups[2].Value.Length;
            return true;
        }

        void ITextTag.FillTextMesh(VertexHelper toFill)
        {
        }

        void ITextTag.FillGraphic()
        {
        }

        void ITextTag.FillMovie(RectTransform container)
        {
        }

        bool ITextTag.HitTest(Vector2 position)
        {
            return false;
        }

        System.Collections.IEnumerator ITextTag.LoadAsset()
        {
            yield break;
        }

        void ITextTag.Exit()
        {
        }
    }
}
