/*
 * Loads tree data packages. An asset's own bytes are unzipped and parsed into a TreePackage whose
 * parser is chosen by a header, and then the paired "_packed" asset's bytes are handed to the same
 * package. Trees are then looked up by file name. The source path is found by scanning the tree
 * output folder for a file whose derived id matches.
 */
using System.IO;
using pure.database.tree;
using pure.net;
using pure.refactor.serialize;
using pure.utils.fileTools;
using UnityEngine;

namespace pure.assetdb
{
    public sealed class Asset_Tree : DataAsset, IMulitDataAsset<TreeCore>
    {
        private TreePackage _package;

        private const string ROOT = "Assets/Res/Data/Output/Tree/";
        private string _rawfile;


        public override AssetType type => AssetType.Tree;
        public bool isPackedFile { get; private set; }


        /// <summary>
        /// Scans the folder on each call until a match is found, then returns the cached path. If
        /// no file matches, the result stays empty and the next call scans again.
        /// </summary>
        protected override string rawfile
        {
            get
            {
                if (string.IsNullOrEmpty(_rawfile))
                    foreach (var file in Directory.GetFiles(ROOT, "*.bytes", SearchOption.AllDirectories))
                    {
                        var path = FileTools.GetPath(file);

                        if (FileToID(path) == id)
                        {
                            _rawfile = path;
                            break;
                        }
                    }

                return _rawfile;
            }
        }

        TreeCore IMulitDataAsset<TreeCore>.GetData(string fileName)
        {
            if (!_package.TryGet(fileName, out var tree))
                return null;
            return tree;
        }

        /// <summary>
        /// For example, "Assets/Res/Data/Output/Tree/ai/Boss.bytes" becomes "tree/ai/boss.bytes".
        /// </summary>
        public static string FileToID(string raw)
        {
            return $"tree/{raw.Replace(ROOT, "")}".ToLower();
        }

        /// <summary>
        /// For file "tree/ai/boss.bytes" this looks up "tree/ai/boss_packed.bytes" in the Tree
        /// sheet, and returns null if it is absent.
        /// </summary>
        public Asset_Tree GetPackAsset()
        {
            var assetBundleFile = Path.GetFileNameWithoutExtension(file);
            var packed = Path.GetDirectoryName(file) + "/" + assetBundleFile + "_packed.bytes";
            return db.Sheet(AssetType.Tree).SelectOne<Asset_Tree>(packed);
        }

        protected override void OnRead()
        {
            // Any asset whose lowercased file contains "packed" counts as a packed file.
            isPackedFile = file.ToLower().Contains("packed");
        }

        public bool TryGetTree(string treeName, out TreeCore tree)
        {
            // Only the file-name part of treeName is used as the key.
            treeName = FileTools.GetFileName(treeName);
            tree = null;
            if (_package == null)
                return false;
            return _package.TryGet(treeName, out tree);
        }

        public System.Collections.Generic.IEnumerable<TreeCore> GetTrees()
        {
            return _package.GetTrees();
        }


        /// <summary>
        /// Empty input marks the asset as failed. A buffer without the header code goes to the
        /// expired parser, and one with the header and version 1 goes to the V1 parser. Both
        /// parsers receive the whole buffer, header included.
        /// </summary>
        protected override void ParseBytes(byte[] buffer)
        {
            if (buffer == null || buffer.Length == 0)
            {
                error = true;
                return;
            }


            var reader = new ByteReader(buffer);
            if (reader.ReadUint() != 0xAB3FF3BA)
            {
                _package = new TreePackageExpired(this).Parse(buffer);
                return;
            }


            var ver = reader.ReadInt();
            if (ver == 1)
            {
                _package = new TreePackageV1(this).Parse(buffer);
                return;
            }
        }


        /// <summary>
        /// The asset's own bytes are unzipped before parsing, while the paired packed bytes are
        /// passed to the package as loaded. It throws if no packed pair exists, and a failed
        /// request on either load sets error and stops.
        /// </summary>
        public override System.Collections.IEnumerator Load()
        {
            var req = Req_Bytes.From(this);
            req = AssetDB.loader.Load(req, true);
            while (!req.isDone)
                yield return null;

            if (req.error)
            {
                error = true;
                yield break;
            }


            var data = req.asset;
            data = ByteArrayTools.UnZip(data);
            ParseBytes(data);


            var table = GetPackAsset();
            if (table == null)
                throw new System.Exception(file + " has no pair packed");

            req = Req_Bytes.From(table);
            req = AssetDB.loader.Load(req, true);
            while (!req.isDone)
                yield return null;

            if (req.error)
            {
                error = true;
                yield break;
            }


            data = req.asset;
            _package.SetPackBuffer(data);
        }


        public bool Contains(string fileName)
        {
            return _package.Contains(fileName);
        }


        protected override void OnDestroy()
        {
            _package = null;
        }
    }
}
