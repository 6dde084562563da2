/*
 * Serializable icon generator tied to an entity type. It creates simple icons named after the
 * entity from the first style whose prefab is set and whose size flags match the map.
 */
using System;
using game.ai.entity;
using UnityEngine;

namespace game.ui
{
    [Serializable]
    public class MapSymbol : IMapIconGenerator
    {
        public EntityType type;

        public MapStyle[] styles;

        public bool rotate;

        public IMapIcon Create(MapContainer_Dll map, ISceneObject en)
        {
            if (styles == null || styles.Length == 0) return null;
            for (int i = 0, j = styles.Length; i < j; i++)
            {
                var style = styles[i];
                if (style.prefab && (style.mapType & map.sizeType) != 0)
                {
                    // No module id is passed, so icons made here take no module gate from the
                    // style.
                    return new MapIcon_Simple(en.name, en, map, style, rotate);
                }
            }

            return null;
        }

        public bool Visible(ISceneObject self, MapSize size, Vector3 to)
        {
            // A null styles array means never visible.
            if (styles == null) return false;
            foreach (var style in styles)
            {
                if (style.prefab && (style.mapType & size) != 0)
                {
                    // Here InRange gets the entity's position first and the target point second.
                    return style.range.InRange(self.position, to);
                }
            }

            return false;
        }
    }
}
