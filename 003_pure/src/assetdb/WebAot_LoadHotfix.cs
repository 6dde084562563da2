/*
 * Loads the entity's hotfix assemblies in two stages. load_buffer downloads the bytes of each
 * listed assembly from the Hotfix sheet into _buffers, pausing at a BreakStep before each
 * download. edit_load_assembly then takes the assemblies of the same names that are already loaded
 * in the current AppDomain and appends them to HotfixDll.hotAssemblies. Start runs the two stages
 * in that order and clears the buffers at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using pure.net;
using UnityEngine;

namespace pure.assetdb
{
    internal class WebAot_LoadHotfix : WebAotTask
    {
        readonly Dictionary<string, byte[]> _buffers = new Dictionary<string, byte[]>();

        private IEnumerator load_buffer()
        {
            AssetSheet sheet = AssetDB.instance.Sheet(AssetType.Hotfix);
            foreach (string asm in entity.assemblies)
            {
                // Each assembly name maps to a sheet entry path. For example, Game becomes
                // asm/hotfix/Game.bytes.
                string file = "asm/hotfix/" + asm + ".bytes";
                Asset_Hotfix locale = sheet.SelectOne<Asset_Hotfix>(file);

                // A missing entry logs every id in the sheet and then yields forever, which halts
                // the sequence at this point.
                if (locale == null)
                {
                    var contain = new StringBuilder();
                    contain.AppendLine(asm + " is not hotfix dll");
                    contain.AppendLine("sheet contains:");
                    foreach (Asset item in sheet)
                    {
                        contain.AppendLine("\t-" + item.id);
                    }

                    Debug.LogError(contain);
                    while (true)
                    {
                        yield return null;
                    }
                }

                var w = BreakStep.Pause($"load_assembly {asm}");
                while (w.MoveNext())
                {
                    yield return null;
                }

                Req_Bytes req = Req_Bytes.From(locale);
                req = AssetDB.loader.Load(req, true);

                while (!req.isDone)
                {
                    yield return null;
                }

                // A download error also stalls here for good rather than ending the task with
                // error set.
                if (req.error)
                {
                    Debug.LogError("load hotfix " + asm + " fail");
                    while (true) yield return null;
                }

                // Add throws on a repeated assembly name, because _buffers is keyed by name.
                _buffers.Add(asm, req.asset);
            }
        }

        private IEnumerator load_hotfix()
        {
            yield return null;
            foreach (string asm in entity.assemblies)
            {
                // Builds the assembly from raw bytes. Each name needs a buffer from load_buffer,
                // or the indexer throws KeyNotFoundException.
                Assembly asmV1 = Assembly.Load(_buffers[asm]);
                HotfixDll.hotAssemblies.Add(asmV1);
            }
        }

        private IEnumerator edit_load_assembly()
        {
            var dlls = entity.assemblies;
            var asms = AppDomain.CurrentDomain.GetAssemblies();
            var res = HotfixDll.hotAssemblies;
            for (int i = 0; i < dlls.Length; i++)
            {
                string asm = dlls[i];
                // Matches by simple assembly name and takes the first match. A name with no match
                // throws, which ends the task with an exception.
                Assembly a = asms.FirstOrDefault(t => t.GetName().Name == asm);
                if (a == null)
                {
                    throw new Exception("Assembly " + dlls[i] + " is Null");
                }

                res.Add(a);
            }

            yield return null;
        }

        internal override IEnumerator Start()
        {
            {
                var e = load_buffer();
                while (e.MoveNext())
                {
                    yield return null;
                }
            }
            {
                var e = edit_load_assembly();
                while (e.MoveNext())
                {
                    yield return null;
                }
            }

            // Clearing here means the dictionary holds no downloaded bytes after this task.
            _buffers.Clear();
            Debug.Log("hotfix loaded");
            yield return null;
        }
    }
}
