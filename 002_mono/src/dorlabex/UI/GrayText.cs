/*
 * Applies the same graying as GrayImage to a child PText_Dll text, swapping in a gray-shader copy
 * of its material while the flag is false.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using game.ui;

namespace dorlabex.UI
{
    public class GrayText : GrayComponent
    {
        bool m_isNotGray = true;

        PText_Dll m_pTextDll;

        public Material grayMaterial;

        Material m_finalMaterial;

        public override void SetValue(bool val)
        {
            // Found again on each call. It is cast to Graphic below only to mark its material
            // dirty.
            m_pTextDll = gameObject.GetComponentInChildren<PText_Dll>();
            m_isNotGray = val;
            ((Graphic)m_pTextDll).SetMaterialDirty();
        }

        public override bool GetValue()
        {
            return m_isNotGray;
        }

        public override Material GetModifiedMaterial(Material baseMaterial)
        {
            // Before SetValue has found the text, the base material is returned untouched.
            if (m_pTextDll == null)
                return baseMaterial;

            // Destroys the previous copy so at most one gray material exists per component.
            if (m_finalMaterial != null)
                Destroy(m_finalMaterial);
            var final_material = new Material(baseMaterial);
            final_material.shader = grayMaterial.shader;
            m_finalMaterial = final_material;
            // A false flag (grayed) returns the gray copy; a true flag returns the original
            // material.
            baseMaterial = GetValue() ? baseMaterial : final_material;
            return baseMaterial;
        }
    }
}
