// Stand-in for the Unity engine: the stencil bookkeeping of UI masks (MaskUtilities, StencilMaterial).
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.UI
{
    /// <summary>
    /// MaskUtilities walks up the transforms to find the root sorting canvas and count masks, while
    /// StencilMaterial shares stencil copies of materials by reference count.
    /// </summary>
    public class MaskUtilities
    {
        // the canvas at the top of the chain, or the first one below it that overrides sorting
        public static Transform FindRootSortOverrideCanvas(Transform start)
        {
            Canvas canvas = null;
            for (var t = start; t != null; t = t.parent)
            {
                var c = t.GetComponent<Canvas>();
                if (c == null || !c.isActiveAndEnabled) continue;
                canvas = c;
                if (c.overrideSorting) break;
            }
            return canvas != null ? canvas.transform : null;
        }
        // the number of enabled masks with a graphic from the transform up to stopAfter
        public static int GetStencilDepth(Transform transform, Transform stopAfter)
        {
            int depth = 0;
            if (transform == stopAfter) return depth;
            for (var t = transform.parent; t != null; t = t.parent)
            {
                var mask = t.GetComponent<Mask>();
                if (mask != null && mask.MaskEnabled() && mask.graphic.IsActive()) ++depth;
                if (t == stopAfter) break;
            }
            return depth;
        }
    }

    // shares one stencil material per base material and settings, counting its users
    public static class StencilMaterial
    {
        private class MatEntry
        {
            public Material baseMat, customMat;
            public int count, stencilId, readMask, writeMask;
            public StencilOp operation;
            public CompareFunction compareFunction;
            public ColorWriteMask colorMask;
        }
        private static readonly List<MatEntry> m_List = new List<MatEntry>();

        public static Material Add(Material baseMat, int stencilID, StencilOp operation, CompareFunction compareFunction, ColorWriteMask colorWriteMask, int readMask, int writeMask)
        {
            if ((stencilID <= 0 && colorWriteMask == ColorWriteMask.All) || baseMat == null) return baseMat;
            foreach (var e in m_List)
                if (e.baseMat == baseMat && e.stencilId == stencilID && e.operation == operation && e.compareFunction == compareFunction
                    && e.readMask == readMask && e.writeMask == writeMask && e.colorMask == colorWriteMask)
                { ++e.count; return e.customMat; }
            // The stencil properties are set here without checking the shader, unlike Unity, which
            // warns and returns the base material when the shader lacks them.
            var custom = new Material(baseMat) { name = $"Stencil Id:{stencilID}, Op:{operation}, Comp:{compareFunction}, WriteMask:{writeMask}, ReadMask:{readMask}, ColorMask:{colorWriteMask} ({baseMat.name})" };
            custom.SetInt("_Stencil", stencilID);
            custom.SetInt("_StencilOp", (int)operation);
            custom.SetInt("_StencilComp", (int)compareFunction);
            custom.SetInt("_StencilReadMask", readMask);
            custom.SetInt("_StencilWriteMask", writeMask);
            custom.SetInt("_ColorMask", (int)colorWriteMask);
            m_List.Add(new MatEntry { baseMat = baseMat, customMat = custom, count = 1, stencilId = stencilID, operation = operation, compareFunction = compareFunction, readMask = readMask, writeMask = writeMask, colorMask = colorWriteMask });
            return custom;
        }
        public static void Remove(Material customMat)
        {
            if (customMat == null) return;
            int i = m_List.FindIndex(e => e.customMat == customMat);
            if (i < 0) return;
            if (--m_List[i].count == 0) { Object.DestroyImmediate(m_List[i].customMat); m_List.RemoveAt(i); }
        }
    }
}
