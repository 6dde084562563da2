/*
 * Describes an image abstraction with a sprite, an override sprite, a material, a color and an
 * enabled flag. It also has calls that mark the material or the vertices dirty so they are
 * rebuilt.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace pure.ui {
    /// <summary>
    /// 图片对象
    /// </summary>
    public interface IImage {
        Sprite sprite { get; set; }
        Sprite overrideSprite { get; set; }

        [PublicAPI]
        Material material { get; set; }

        Color color { get; set; }
        bool enabled { get; set; }
        void SetMaterialDirty();
        void SetVerticesDirty();
    }
}
