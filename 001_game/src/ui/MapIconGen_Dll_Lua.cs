/*
 * Builds Lua-driven map icons from the first style that has a prefab and matches the map's size
 * flags. The icon gets the localized word, the Lua file name taken from luaFile, and the rotate
 * flag.
 */
using game.ai.entity;
using pure.lang;
using pure.refactor;
using pure.utils.fileTools;
using UnityEngine;

namespace game.ui
{
    public abstract class MapIconGen_Dll_Lua : MapIconGenBase
    {
        public MapStyle[] styles;

        [Asset(".lua", "Lua脚本")] public string luaFile;

        public override IMapIcon Create(MapContainer_Dll map, ISceneObject en)
        {
            if (styles == null || styles.Length == 0) return null;
            for (int i = 0, j = styles.Length; i < j; i++)
            {
                var style = styles[i];
                // The size check is a flag test, so a style marked Small | Big matches either map
                // size.
                if (style.prefab && (style.mapType & map.sizeType) != 0)
                {
                    return new MapIcon_Lua(XLang.GetWord(word), en, map, style, FileTools.GetFileName(luaFile), rotate);
                }
            }

            return null;
        }

        /// <summary>
        /// The range test uses the same first matching style that Create would choose. Later styles
        /// are never consulted, even if their range would pass.
        /// </summary>
        public override bool Visible(ISceneObject self, MapSize size, Vector3 to)
        {
            for (int i = 0, j = styles.Length; i < j; i++)
            {
                var style = styles[i];
                if (style.prefab && (style.mapType & size) != 0)
                {
                    return style.range.InRange(to, self.position);
                }
            }

            return false;
        }
    }
}
