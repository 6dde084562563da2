/*
 * Static holder of three version cache slots, read from Lua by index, plus SDK and version-state
 * fields that Lua reads only as integers through GetHighElement and GetDirtyElement.
 */
using XLua;
using pure.lua;

namespace pure.assetdb
{
    [LuaCallCSharp]
    [LuaNameSpace]
    public static class VersionGroup
    {
        private static readonly VesionCache[] caches = {new VesionCache(), new VesionCache(), new VesionCache()};
        
        [BlackList]
        public static int miniumnSdk;
        [BlackList]
        public static VersionHigher higher = 0;
        [BlackList]
        public static DirtyAsset dirty = 0;

        [LuaNameSpace]
        public static VersionData GetVersion(int location)
        {
            // location indexes the fixed three-slot array, so only 0 to 2 are valid; any other
            // value throws.
            return caches[location].ver;
        }

        [LuaNameSpace]
        public static int GetHighElement()
        {
            return (int) higher;
        }

        [LuaNameSpace]
        public static int GetDirtyElement()
        {
            return (int) dirty;
        }
    }
}
