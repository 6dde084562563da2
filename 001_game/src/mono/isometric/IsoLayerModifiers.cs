/*
 * Hooks for isometric layers: one can replace a tile's material and another a mesh, each returning
 * the object to use. RenderReplaceMethod flags select background or water replacement, and combine
 * as 3.
 */
using System;
using System.ComponentModel;
using UnityEngine;

namespace game.mono.isometric {

    public interface IIsoLayerMaterialModifier {
        Material ModifyMaterial(IsoTile_Dll tile, Material material);
    }

    public interface IIsoLayerMeshModifier {
        Mesh ModifyMesh(Mesh mesh);
    }

    [Flags]
    public enum RenderReplaceMethod {
        [Description("背景原图")]
        RawBackground = 1 << 0,
        [Description("水渲染替换")]
        Water = 1 << 1,
    }
}
