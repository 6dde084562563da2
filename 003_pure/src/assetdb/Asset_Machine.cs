/*
 * Holds a group of state machine controllers decoded from one bytes file. Load fetches and unzips
 * the file, and CpxDecoder.DecodeGroup turns it into a name-to-controller map. GetData and
 * Contains then query that map. rawfile locates the source by scanning the Machine output folder
 * for a .bytes file whose derived id matches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using pure.database;
using pure.refactor.serialize;
using pure.stateMachine.machine;
using pure.utils.fileTools;

namespace pure.assetdb
{
    /// <summary>
    /// bytes文件，由Editor生成
    /// </summary>
    public sealed class Asset_Machine : DataAsset, IMulitDataAsset<CpxController>
    {
        private const string ROOT = "Assets/Res/Data/Output/Machine/";

        public override AssetType type => AssetType.Machine;

        private Dictionary<string, CpxController> _controlMap;

        private string _rawfile;

        protected override string rawfile
        {
            get
            {
                // Rescans on each access until a match is cached, and a miss returns null.
                if (string.IsNullOrEmpty(_rawfile))
                {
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

        protected override void ParseBytes(byte[] bytes)
        {
            if (bytes != null)
            {
                // Here the bytes go to the decoder without UnZip, unlike in Load. A non-null
                // payload leaves error unchanged.
                parse_machines(bytes);
            }
            else
            {
                error = true;
            }
        }

        public override IEnumerator Load()
        {
            var req = pure.net.Req_Bytes.From(this);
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
            var data = ByteArrayTools.UnZip(req.asset);
            parse_machines(data);
        }


        protected override void OnDestroy()
        {
            // After this, GetData returns null and Contains returns false until the asset is
            // parsed again.
            _controlMap = null;
        }

        private void parse_machines(byte[] bytes)
        {
            // Replaces the whole map, dropping any earlier controllers.
            _controlMap = CpxDecoder.DecodeGroup(bytes);
        }

        public CpxController GetData(string fileName)
        {
            // Returns null before parsing, after OnDestroy, and for an unknown name.
            if (_controlMap == null || !_controlMap.TryGetValue(fileName, out var value))
            {
                return null;
            }

            return value;
        }

        public bool Contains(string fileName)
        {
            return _controlMap != null && _controlMap.ContainsKey(fileName);
        }

        private static string FileToID(string raw)
        {
            // Example: "Assets/Res/Data/Output/Machine/Hero/Main.bytes" gives
            // "machine/hero/main.bytes".
            return $"machine/{raw.Replace(ROOT, "")}".ToLower();
        }
    }
}
