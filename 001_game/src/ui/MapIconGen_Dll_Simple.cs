/*
 * Builds simple map icons from the first style whose size flags match the map. The icon gets the
 * localized word, the rotate flag and that style's module id.
 */
using game.ai.entity;
using pure.lang;
using pure.utils.debug;
using UnityEngine;
using UnityEngine.Serialization;

namespace game.ui
{
    public abstract class MapIconGen_Dll_Simple : MapIconGenBase
    {
        [FormerlySerializedAs("pefabs")] public MapStyle[] styles = new MapStyle[0];

        public override IMapIcon Create(MapContainer_Dll map, ISceneObject en)
        {
            if (styles == null || styles.Length == 0) return null;
            var type = map.sizeType;
            // The word is resolved once before the loop and shared by whichever style is chosen.
            string wordT = XLang.GetWord(word);
            for (int i = 0, j = styles.Length; i < j; i++)
            {
                var style = styles[i];
                // Null entries and entries without a prefab are logged with this component's name
                // and skipped, so a later style can still match.
                if (style == null || !style.prefab)
                {
                    GlobalLogger.Error($"{name} map icon lost", this);
                    continue;
                }

                if ((style.mapType & type) != 0)
                {
                    return new MapIcon_Simple(wordT, en, map, style, rotate, style.moduleId);
                }
            }

            return null;
        }

        /// <summary>
        /// Visible picks the first style with a prefab matching the size. Only that style's range
        /// decides the result.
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
