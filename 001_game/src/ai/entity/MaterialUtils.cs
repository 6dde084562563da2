/*
 * Switches an occlusion shader pass on or off for materials whose shader name matches, and sets a
 * plane-shadow vector on materials.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game.ai.entity;

/// <summary>
/// 专门处理材质遮挡与平面阴影
/// </summary>
public static class MaterialUtils
{
    /// <summary>
    /// PropertyID
    /// </summary>
    private static readonly int PlaneShadowZero = Shader.PropertyToID("_PlaneShadowZero");

    /// <summary>
    /// Accepts any shader whose name contains "Skinnable" or equals one of the two listed names.
    /// </summary>
    private static bool validate(this Shader sh)
    {
        var name = sh.name;
        return name.Contains("Skinnable") || name == "Pure/Toon/Diffuse" || name == "Pure/Sequence/Diffuse";
    }

    /// <summary>
    /// 设置占位标志
    /// </summary>
    public static void SetOcclusion(IList<Material> materials, bool on)
    {
        if (materials == null || materials.Count == 0) return;
        for (int i = 0; i < materials.Count; i++)
        {
            var m = materials[i];
            if (!m) continue;
            var sh = m.shader;
            if (!sh || !sh.validate()) continue;
            // The "Always" pass is enabled only when on is true and the material has OCCLUSION_ON;
            // on false disables it on every matched material.
            var occ = on && m.IsKeywordEnabled("OCCLUSION_ON");
            m.SetShaderPassEnabled("Always", occ);
        }
    }

    /// <summary>
    /// 设置平面阴影参数
    /// </summary>
    public static void SetPlaneShadowZero(IList<Material> materials, Vector3 p)
    {
        // Sets the vector on every material in the list, without the shader filter.
        if (materials == null) return;
        foreach (var m in materials)
        {
            m.SetVector(PlaneShadowZero, p);
        }
    }

    /// <summary>
    /// 设置占位标志
    /// </summary>
    public static void SetOcclusion(Material mat, bool on)
    {
        if (!mat) return;
        var sh = mat.shader;
        if (!sh || !sh.validate()) return;
        var occ = on && mat.IsKeywordEnabled("OCCLUSION_ON");
        mat.SetShaderPassEnabled("Always", occ);
    }
}
