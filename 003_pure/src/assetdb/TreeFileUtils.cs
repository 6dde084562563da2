/*
 * Looks up a named tree across all Tree-sheet assets of the current AssetDB and returns the first
 * match of the requested TreeCore type.
 */
using System;
using pure.database.tree;
using pure.utils.fileTools;

namespace pure.assetdb
{
    public static class TreeFileUtils
    {
        public static bool Contains(string name)
        {
            return TryGet(name, out TreeCore _);
        }

        public static bool TryGet<T>(string name, out T tree) where T : TreeCore
        {
            return try_assetdb(name, out tree);
        }

        private static bool try_assetdb<T>(string name, out T tree) where T : TreeCore
        {
            // A name containing a dot is first reduced through FileTools.GetFileName, so input
            // shaped like a path is accepted.
            if (name.IndexOf(".", StringComparison.Ordinal) != -1)
            {
                name = FileTools.GetFileName(name);
            }

            foreach (Asset_Tree main in AssetDB.instance.Sheet(AssetType.Tree))
            {
                if (main.TryGetTree(name, out TreeCore core))
                {
                    // A tree that is found under the name but has another type does not stop the
                    // search; later sheet entries are still tried.
                    if (core is T t)
                    {
                        tree = t;
                        return true;
                    }
                }
            }

            tree = null;
            return false;
        }
    }
}
