/*
 * Parses a quad tag that stands for an inline icon, loads that icon's sprite and draws it over the
 * quad the text reserves for it. The host rich text calls Parse when its text is set, then runs
 * LoadAsset, and on each mesh rebuild calls FillTextMesh to find the quad's rect. Once every tag's
 * asset is ready, FillGraphic hands this tag to the host's sprite graphic, which uses GetSprite
 * and Fill to draw it. HitTest checks clicks against the same rect, and Exit detaches the tag from
 * its host.
 */
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using pure.assetdb;
using UnityEngine;
using UnityEngine.UI;

namespace game.ui
{
    /// <summary>
    /// Rich-text tag for an inline icon: the text reserves a quad, and the host's sprite graphic
    /// draws the icon's sprite over it.
    /// </summary>
    internal class ImageTag : ITextTag
    {
        /// <summary>
        /// Group 1 is the icon name, group 2 the attributes HtmlPosition reads.
        /// </summary>
        private static readonly Regex reg_quad = new Regex("<quad[ \\t]+name=[\"]*([^ \">\\t]+)[\"]*[ \\t]*([^>]*)/>");

        private PRichText_Dll _field;
        private int _picIndex;
        private string _name;
        private string _data;
        private string _file;
        private bool _asset_ok;
        private HtmlPosition _hpos;
        private Rect _renderRect;
        private Sprite _sprite;

        string ITextTag.data => _data;

        /// <summary>
        /// Ready when the sprite has loaded, or when the name did not resolve to an image icon,
        /// because then there is nothing to wait for.
        /// </summary>
        bool ITextTag.isAssetReady => _sprite || !_asset_ok;

        internal Sprite GetSprite()
        {
            return _sprite;
        }

        void ITextTag.SetHost(PRichText_Dll field)
        {
            _field = field;
        }

        bool ITextTag.Parse(string str, ref int pos, StringBuilder full)
        {
            // Match finds the first quad tag anywhere in str; with no match, Parse returns false
            // and leaves pos and full untouched.
            var match = reg_quad.Match(str);
            if (!match.Success) return false;
            _data = str;
            full.Append(str);
            // The tag takes the current value of pos as its index, which FillTextMesh uses to find
            // its quad, and moves pos on by one for the next tag.
            _picIndex = pos++;
            _name = match.Groups[1].Value;
            _hpos = HtmlPosition.Read(match.Groups[2].Value);
            // An asset is loaded only when IconUtils knows the name and its type is Image.
            _asset_ok = IconUtils.TryGet(_name, out _file, out var type) && type == IconType.Image;
            return true;
        }

        void ITextTag.FillTextMesh(VertexHelper toFill)
        {
            // Stores the quad's rect in _renderRect, which Fill and HitTest use.
            HtmlPosition.ReadQuad(_picIndex, _hpos, toFill, out _renderRect);
        }

        void ITextTag.FillGraphic()
        {
            if (_field && _field.spriteGraphic)
            {
                _field.spriteGraphic.Add(this);
            }
        }

        void ITextTag.FillMovie(RectTransform container)
        {
        }

        /// <summary>
        /// The sprite as one quad over the reserved rect, with the sprite's part of its texture.
        /// </summary>
        internal void Fill(VertexHelper vh)
        {
            if (!_sprite || !_sprite.texture) return;
            var tex = _sprite.texture;
            var tr = _sprite.textureRect;
            // Normalised texture coordinates of the sprite's area: in a 256x256 texture, a
            // textureRect from (64,0) to (128,64) gives (0.25, 0, 0.5, 0.25).
            var uv = new Vector4(tr.xMin / tex.width, tr.yMin / tex.height, tr.xMax / tex.width, tr.yMax / tex.height);
            var r = _renderRect;
            // The icon is tinted with the host's colour, or white once Exit has dropped the host.
            var color = _field ? (Color32)_field.color : (Color32)Color.white;
            // Triangle indices are offset by the vertices already in vh, so they point at this
            // quad's four vertices.
            var start = vh.currentVertCount;
            // The corners go bottom-left, top-left, top-right, bottom-right, and the triangles
            // (0,1,2) and (2,3,0) cover the quad.
            vh.AddVert(new Vector3(r.xMin, r.yMin), color, new Vector2(uv.x, uv.y));
            vh.AddVert(new Vector3(r.xMin, r.yMax), color, new Vector2(uv.x, uv.w));
            vh.AddVert(new Vector3(r.xMax, r.yMax), color, new Vector2(uv.z, uv.w));
            vh.AddVert(new Vector3(r.xMax, r.yMin), color, new Vector2(uv.z, uv.y));
            vh.AddTriangle(start, start + 1, start + 2);
            vh.AddTriangle(start + 2, start + 3, start);
        }

        bool ITextTag.HitTest(Vector2 position)
        {
            return _renderRect.Contains(position);
        }

        IEnumerator ITextTag.LoadAsset()
        {
            // Returns at once when there is nothing to load or the sprite is already there, so a
            // reload started by OnEnable costs nothing.
            if (!_asset_ok || _sprite) yield break;
            var loader = AssetUtils.Load<Sprite>(_file, AssetLife.Application);
            while (!loader.isDone) yield return null;
            _sprite = loader.asset;
        }

        void ITextTag.Exit()
        {
            // Without a host, FillGraphic does nothing.
            _field = null;
        }
    }
}
