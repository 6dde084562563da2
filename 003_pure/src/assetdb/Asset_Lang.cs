/*
 * Loads a language table. The asset's bytes are fetched through the shared loader and passed to
 * XLang.Parse, together with the lang value set beforehand. rawfile finds the source by scanning
 * the Lang folder for a .bytes file whose derived id matches.
 */
using System.Collections;
using System.IO;
using pure.database;
using pure.lang;
using pure.net;
using pure.refactor.serialize;
using pure.utils.fileTools;

namespace pure.assetdb
{
    public sealed class Asset_Lang : DataAsset
    {
        private const string ROOT = "Assets/Res/Lang/";

        private string _rawfile;
        public string lang { private get; set; }

        public override AssetType type => AssetType.Lang;

        protected override string rawfile
        {
            get
            {
                if (string.IsNullOrEmpty(_rawfile))
                {
                    // Scans recursively on each access until a match is found. A miss returns
                    // null, and the next access scans again.
                    var list = Directory.GetFiles(ROOT, "*.bytes", SearchOption.AllDirectories);
                    foreach (var filename in list)
                    {
                        var raw = FileTools.GetPath(filename);
                        if (FileToID(raw) == id)
                        {
                            _rawfile = raw;
                            break;
                        }
                    }
                }

                return _rawfile;
            }
        }

        public static string FileToID(string raw)
        {
            // Example: "Assets/Res/Lang/CN/Main.bytes" becomes "lang/cn/main.bytes", with the root
            // stripped and the result lowercased.
            return $"lang/{raw.Replace(ROOT,"")}".ToLower();
        }

        protected override void ParseBytes(byte[] bytes)
        {
            // A null payload only sets error, and a successful parse clears it.
            if (bytes != null)
            {
                XLang.Parse(lang, bytes);
               error = false;
            }
            else
            {
                error = true;
            }
        }

        public override IEnumerator Load()
        {
            var req = Req_Bytes.From(this);
            req = AssetDB.loader.Load(req, true);
            while (!req.isDone)
            {
                yield return null;
            }

            if (req.error)
            {
                error = true;
                yield break;
            }

            isDone = true;
            // Unlike in Asset_Lua and Asset_Machine, the bytes are parsed here without UnZip.
            ParseBytes(req.asset);
        }

        protected override void OnDestroy()
        {
        }
    }
}
