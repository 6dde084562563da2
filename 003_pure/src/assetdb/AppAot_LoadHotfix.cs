/*
 * Loads each assembly named in entity.assemblies, in array order, from raw bytes and appends it to
 * HotfixDll.hotAssemblies. The bytes come from the hotfix cache when the assembly record has an
 * entry for the file path, otherwise from streaming assets. A failed read throws out of the
 * enumerator.
 */
using System;
using System.Collections;
using pure.cpp;
using pure.utils.fileTools;

namespace pure.assetdb
{
    internal class AppAot_LoadHotfix : AppAotTask
    {
        private IEnumerator load_assembly()
        {
            var arrays = entity.assemblies;
            foreach (var asm in arrays)
            {
                var ret = BreakStep.Pause("load_assembly " + asm);
                while (ret.MoveNext())
                    yield return null;

                // Example: "Game" becomes "asm/hotfix/Game.bytes"; with a record hash h, the
                // cached file read is cacheRoot/asm/hotfix/Game.bytes.h.
                var fileName = "asm/hotfix/" + asm + ".bytes";

                byte[] ab;
                AssemblyCache cache;
                if (entity.asmRecord.assemblies.TryGetValue(fileName, out cache))
                {
                    if (!FileTools.ReadFile($"{HotfixDll.cacheRoot}/{fileName}.{cache.hash}", out ab))
                        throw new Exception($"read persit {fileName}.{cache.hash} fail");
                }
                else
                {
                    if (!CppFileTools.ReadAsset(FileTools.streamAssetAssetsPath, fileName, out ab))
                        throw new Exception("read stream " + fileName + " fail");
                }

                var a = System.Reflection.Assembly.Load(ab);

                if (a == null)
                    throw new Exception("Assembly [" + asm+ "] from buffer fail");

                HotfixDll.hotAssemblies.Add(a);
            }
        }

        internal override IEnumerator Start()
        {
            var ret = load_assembly();
            while (ret.MoveNext())
                yield return null;
        }
    }
}
