/*
 * Keeps, per id, the version, hash and size of hotfix files held in the local cache, and saves and
 * loads that map as a JSON array of objects. Read replaces the whole map, so changes made in
 * memory are lost unless Write runs first.
 */
using System.Collections.Generic;
using System.IO;
using pure.utils.fileTools;
using pure.utils.json;
using pure.utils.mathTools;

namespace pure.assetdb
{
    public class AssemblyCache
    {
        public string id;
        public long version;
        public HashCode hash;
        public long fileSize;


        /// <summary>
        /// The hash is stored as the string from HashCode.ToString and parsed back with
        /// HashCode.Parse, so both sides must agree on that format.
        /// </summary>
        internal void FromJson(JsonNode jo)
        {
            id = (string)jo["id"];
            var hash_str = (string)jo["hash"];
            hash = HashCode.Parse(hash_str);
            version = (long)jo["version"];
            fileSize = (long)jo["fileSize"];
        }

        internal JsonNode ToJson()
        {
            return new JsonObject
            {
                ["id"] = (JsonNode)id,
                ["hash"] = (JsonNode)hash.ToString(),
                ["version"] = (JsonNode)version,
                ["fileSize"] = (JsonNode)fileSize
            };
        }
    }


    //记录本地生产的程序集  格式为[id,hash,version,filesize]
    public class AssemblyRecord
    {
        public readonly Dictionary<string, AssemblyCache> assemblies = new Dictionary<string, AssemblyCache>();


        public void Read(string file)
        {
            // A missing file, or text that is not a JSON array, leaves the map empty. When an id
            // repeats, the last entry wins.
            assemblies.Clear();

            if (!File.Exists(file))
                return;
            var txt = File.ReadAllText(file);
            var o = Json.Parse(txt) as JsonArray;
            if (o == null) return;
            for (var i = 0; i < o.Count; i++)
            {
                var jo = o[i];
                var e = new AssemblyCache();
                e.FromJson(jo);

                if (!assemblies.ContainsKey(e.id))
                    assemblies.Add(e.id, e);
                else
                    assemblies[e.id] = e;
            }
        }

        public void Read()
        {
            Read(HotfixDll.asmRecordFile);
        }

        public void Write(string file)
        {
            var arr = new JsonArray();
            foreach (var o in assemblies)
            {
                var v = o.Value;
                arr.Add(v.ToJson());
            }

            // Writes all entries. The default file is HotfixDll.asmRecordFile, the same one that
            // Read() loads.
            FileTools.WriteFile(file, arr.ToString());
        }

        public void Write()
        {
            Write(HotfixDll.asmRecordFile);
        }
    }
}
