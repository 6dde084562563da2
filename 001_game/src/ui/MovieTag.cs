/*
 * Handles a `<movie name=... />` tag in rich text: Parse swaps it for a quad tag, reserves one
 * position index and resolves the name to a sprite-collection file through IconUtils. FillTextMesh
 * reads the quad's rect from the text mesh. LoadAsset loads the collection as a coroutine.
 * FillMovie takes a pooled copy of the host's talkIcon, places it over that rect and plays it with
 * the collection. Exit stops the clip and returns the copy to the pool.
 */
using pure.assetdb;
using pure.scene;
using pure.ui;
using pure.utils.debug;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace game.ui
{
    class MovieTag : ITextTag
    {
        /// <summary>
        /// Group 1 captures the name, with optional quotes; group 2 takes the attributes after the
        /// whitespace, up to the closing "/&gt;".
        /// </summary>
        static readonly Regex reg_movie = new Regex("<movie[ \\t]+name=[\"]*([^ \">\\t]+)[\"]*[ \\t]([^>]*)/>");

        private int _picIndex;
        private string _name;
        private PRichText_Dll _field;
        private RectTransform _unit;
        private PMovieClip_Dll _movie;
        private HtmlPosition _hpos;
        private bool _asset_ok;
        private string _file;
        private SpriteCollection_Dll _sprite;
        private Rect _renderRect;
        private string _data;

        string ITextTag.data => _data;
        bool ITextTag.isAssetReady
        {
            get
            {
                if (this._sprite) return true;
                // Ready once the collection is loaded, or at once when the name didn't resolve to
                // a sprite collection, since there is then nothing to wait for.
                return this._asset_ok == false;
            }
        }

        void ITextTag.SetHost(PRichText_Dll field)
        {
            this._field = field;
        }

        bool ITextTag.Parse(string str, ref int pos, StringBuilder full)
        {
            var match = reg_movie.Match(str);
            if (!match.Success) return false;
            this._data = str;
            // Each "movie" in the tag text becomes "quad", so the text layout reserves a quad in
            // its place; pos moves on by one, and this tag keeps the old value as _picIndex.
            full.Append(str.Replace("movie", "quad"));
            this._picIndex = pos;
            ++pos;
            this._name = match.Groups[1].Value;
            this._hpos = HtmlPosition.Read(match.Groups[2].Value);
            // Loading happens only when the name is registered and its type is SpriteCollection;
            // otherwise LoadAsset returns at once.
            this._asset_ok = pure.assetdb.IconUtils.TryGet(this._name, out _file, out var type) && type == pure.assetdb.IconType.SpriteCollection;
            return true;
        }

        void ITextTag.FillTextMesh(VertexHelper toFill)
        {
            // _renderRect is set only here, so FillMovie must run after this to place the icon.
            HtmlPosition.ReadQuad(this._picIndex, this._hpos, toFill, out this._renderRect);
        }

        void ITextTag.FillGraphic()
        {
        }

        void ITextTag.FillMovie(RectTransform container)
        {
            if (!this._field.talkIcon) return;
            if (!this._field.talkIcon.GetComponent<PMovieClip_Dll>())
            {
                GlobalLogger.Error($"{this._field.talkIcon.name} has no Icon component");
                return;
            }
            var go = pure.utils.memory.GameObjectPool.Get(this._field.talkIcon);
            if (go)
            {
                this._unit = go.GetComponent<RectTransform>();
                // Center anchors with a bottom-left pivot make anchoredPosition put the icon's
                // corner at the rect's position, measured from the container's center.
                this._unit.anchorMin = this._unit.anchorMax = UnityEngine.Vector2.one * 0.5f;
                this._unit.pivot = Vector2.zero;
                this._unit.anchoredPosition = this._renderRect.position;
                this._unit.sizeDelta = this._renderRect.size;
                this._unit.SetParent(container, false);
                go.SetActive(true);
                this._movie = go.GetComponent<PMovieClip_Dll>();
                // The sprite may still be null here; LoadAsset hands it to the movie once loading
                // finishes.
                this._movie.asset = this._sprite;
                this._movie.Play();
            }
        }

        bool ITextTag.HitTest(Vector2 position)
        {
            return this._renderRect.Contains(position);
        }

        IEnumerator ITextTag.LoadAsset()
        {
            if (!this._asset_ok) yield break;
            if (!this._sprite)
            {
                var loader = AssetUtils.LoadAsset<SpriteCollection_Dll>(this._file);
                while (!loader.isDone) yield return null;
                this._sprite = (SpriteCollection_Dll)loader.asset;
            }
            if (this._movie) this._movie.asset = this._sprite;
        }

        void ITextTag.Exit()
        {
            this._field = null;
            if (this._movie)
            {
                this._movie.Stop();
                this._movie.asset = null;
            }
            // _sprite is kept, so a later LoadAsset finds it and skips loading.
            if (this._unit) pure.utils.memory.GameObjectPool.Back(this._unit.gameObject);
            this._unit = null;
            this._movie = null;
        }
    }
}
