/*
 * Abstract generator component holding a localized word id and a rotate flag for subclasses.
 * Subclasses build icons for a map container and decide whether an entity shows at a given map
 * size and point.
 */
using game.ai.entity;
using pure.utils.mathTools;
using UnityEngine;

namespace game.ui
{
    public abstract class MapIconGenBase : MonoBehaviour, IMapIconGenerator
    {
        [pure.refactor.Excel("WordPool")]
        public int word;

        [pure.refactor.PropertyDescriptor("是否旋转")]
        public bool rotate;

        public abstract IMapIcon Create(MapContainer_Dll map, ISceneObject en);
        public abstract bool Visible(ISceneObject self, MapSize size, Vector3 to);
    }
}
