/*
 * For each name in entity.metadatas, reads a metadata file and hands its bytes to metaUploader.
 * The file comes from the hotfix cache when the assembly record has an entry for its path,
 * otherwise from streaming assets. A file that cannot be read throws. An upload that reports
 * errors is only left out of HotfixDll.hotMetaUploaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using pure.cpp;
using pure.utils.fileTools;

namespace pure.assetdb
{
    internal class AppAot_LoadHotMeta : AppAotTask
    {
        private static string get_meta_name(string n)
        {
            // Example: "Game.dll" and "Game" both map to "asm/metadata/Game.bytes".
            if (n.EndsWith(".dll")) n = n.Substring(0, n.Length - 4);

            return "asm/metadata/" + n + ".bytes";
        }

        internal override IEnumerator Start()
        {
            var map = entity.asmRecord.assemblies;

            var arrays = entity.metadatas;

            foreach (var name in arrays)
            {
                var metaPath = get_meta_name(name);
                var reI = BreakStep.Pause("load meta:" + name);
                while (reI.MoveNext())
                    yield return null;

                byte[] meta;
                AssemblyCache cache;
                if (map.TryGetValue(metaPath, out cache))
                {
                    // The cached copy's name ends with the recorded hash, so a new hash reads a
                    // different file.
                    if (!FileTools.ReadFile($"{HotfixDll.cacheRoot}/{metaPath}.{cache.hash}", out meta))
                        throw new Exception($"read persit {metaPath}.{cache.hash} fail");
                }
                else
                {
                    if (!CppFileTools.ReadAsset(FileTools.streamAssetAssetsPath, metaPath, out meta))
                        throw new Exception("read stream " + metaPath + " fail");
                }

                var errs = entity.metaUploader(meta, metaPath);
                if (errs == 0)
                    HotfixDll.hotMetaUploaded.Add(metaPath);
            }
        }
    }
}
