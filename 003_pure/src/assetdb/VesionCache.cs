/*
 * Pairs an AssetDB with its VersionData, hidden from the Lua binding.
 */
using XLua;

namespace pure.assetdb
{
    [BlackList]
    public class VesionCache
    {
        public AssetDB db;
        public VersionData ver;
    }
}
