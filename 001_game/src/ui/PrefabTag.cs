/*
 * A rich-text tag of the form <prefab name=... attrs/> that places a pooled prefab instance over a
 * quad reserved in the text. Parse rewrites the tag as a quad tag and records its quad index and
 * address, LoadAsset loads the prefab, FillTextMesh reads the laid-out quad rect, FillMovie
 * positions an instance there, and Exit returns it to the pool.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using pure.assetdb;
using pure.utils.debug;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.UI;


namespace game.ui
{
    internal class PrefabTag : ITextTag
    {
        private int _picIndex;

        private string _name;

        /// <summary>
        /// Group 1 is the name, with optional quotes, and group 2 is everything after the following
        /// space or tab up to "/&gt;". For &lt;prefab name="a" w=20/&gt;, group 1 is a and group 2
        /// is w=20.
        /// </summary>
        private static readonly Regex reg_movie =
                new Regex("<prefab[ \\t]+name=[\"]*([^ \">\\t]+)[\"]*[ \\t]([^>]*)/>");

        private RectTransform _unit;

        private HtmlPosition _hpos;


        private static UIVertex tempVerts;

        private bool _asset_ok;

        private string _file;

        #region ITextTag

        string ITextTag.data => _data;

        void ITextTag.SetHost(PRichText_Dll field)
        {
        }

        void ITextTag.FillGraphic()
        {
        }

        bool ITextTag.isAssetReady
        {
            get
            {
                // Ready once the prefab is loaded, or when the address did not resolve, since
                // there is then nothing to wait for.
                if (_prefab) return true;
                return !_asset_ok;
            }
        }

        bool ITextTag.Parse(string str, ref int pos, StringBuilder full)
        {
            Match match = reg_movie.Match(str);
            if (!match.Success) return false;
            _data = str;
            // Replacing "prefab" with "quad" lets the text layout reserve space for the tag as a
            // quad.
            full.Append(str.Replace("prefab", "quad"));
            // Records the current quad index and advances the caller's counter, so the next tag
            // gets the next index.
            _picIndex = pos++;
            _name = match.Groups[1].Value;
            _hpos = HtmlPosition.Read(match.Groups[2].Value);
            _asset_ok = AssetUtils.AddressToPath<GameObject>(_name, out _file);
            return true;
        }

        void ITextTag.FillTextMesh(VertexHelper toFill)
        {
            HtmlPosition.ReadQuad(_picIndex, _hpos, toFill, out _renderRect);
        }

        void ITextTag.FillMovie(RectTransform container)
        {
            if (_prefab)
            {
                GameObject cell = GameObjectPool.Get(_prefab, LifeMode.LongLife);
                if (cell)
                {
                    _unit = cell.GetComponent<RectTransform>();
                    // Centre anchors with a bottom-left pivot make _renderRect.position place the
                    // lower-left corner relative to the container's centre.
                    _unit.anchorMin = _unit.anchorMax = Vector2.one * 0.5f;
                    _unit.pivot = Vector2.zero;
                    _unit.anchoredPosition = _renderRect.position;
                    _unit.sizeDelta = _renderRect.size;
                    _unit.SetParent(container, false);
                    cell.SetActive(true);
                }
            }
        }

        /// <summary>
        /// 命中检验, position 是局部像素坐标
        /// </summary>
        bool ITextTag.HitTest(Vector2 position)
        {
            return _renderRect.Contains(position);
        }

        IEnumerator ITextTag.LoadAsset()
        {
            // Loading happens only for a resolved address, and only once.
            if (_asset_ok && ! _prefab)
            {
                PrefabLoader loader = new PrefabLoader();
                IEnumerator e0 = loader.Load(_file, AssetLife.Application);
                while (e0.MoveNext()) yield return null;
                _prefab = loader.prefab;
            }
        }

        void ITextTag.Exit()
        {
            if (_unit) GameObjectPool.Back(_unit.gameObject);
            _unit = null;
        }

        #endregion
        
        #region 数据域
        private string _data;
        
        private GameObject _prefab;

        private Rect _renderRect;

        #endregion
    }
}
