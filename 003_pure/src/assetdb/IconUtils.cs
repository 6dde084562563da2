/*
 * Lua-visible icon lookups against the Icon sheet of AssetDB.instance, returning the asset's file
 * and icon kind, or its width and height.
 */
using pure.lua;
using pure.utils.fileTools;
using UnityEngine;
using XLua;

namespace pure.assetdb
{
    [LuaNameSpace]
    [LuaCallCSharp]
    public static class IconUtils {
        [LuaNameSpace]
        public static bool Contains(string icon) {
            string file;
            IconType it;
            return TryGet(icon, out file, out it);
        }

        [LuaNameSpace]
        public static bool TryGet(string icon, out string file, out IconType type)
        {
            return search_in_assetdb(icon, out file, out type);

        }
        
        [LuaNameSpace]
        public static void TryGetIconSize(string icon, out float x, out float y) {
            getsize_by_assetdb(icon, out x, out y);
        }

        private static bool search_in_assetdb(string icon, out string file, out IconType type) {
            // Only what FileTools.GetFileName returns is used as the key, not the full string
            // given.
            string f = FileTools.GetFileName(icon);
            var asset = AssetDB.instance.SelectOne<Asset_Icon>(AssetType.Icon, f);
            if (null != asset) {
                file = asset.file;
                type = asset.iconType;
                return true;
            }

            // A miss reports an empty file and IconType.Image, so callers must check the return
            // value rather than the type.
            file = string.Empty;
            type = IconType.Image;
            return false;
        }
        
        private static void getsize_by_assetdb(string icon, out float w, out float h) {
            // Unlike TryGet, this uses icon as the key unchanged; a missing icon reports a size of
            // 0 by 0.
            var asset = AssetDB.instance.SelectOne<Asset_Icon>(AssetType.Icon, icon);
            if (null != asset) {
                w = asset.width;
                h = asset.height;
            } else {
                w = 0;
                h = 0;
            }
        }
    }
}
