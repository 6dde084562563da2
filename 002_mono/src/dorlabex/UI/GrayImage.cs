/*
 * Grays a child IImage while the flag is false. It does this by giving the image a copy of its
 * material that uses grayMaterial's shader.
 */
using pure.ui;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace dorlabex.UI
{
    public class GrayImage : GrayComponent
    {
        bool m_isNotGray = true;

        IImage m_image;

        public Material grayMaterial;

        Material m_grayCopy;

        public override void SetValue(bool val)
        {
            m_image = gameObject.GetComponentInChildren<IImage>();
            m_isNotGray = val;
            // Marks the image's material dirty, so GetModifiedMaterial runs again with the new
            // flag.
            m_image.SetMaterialDirty();
        }

        public override bool GetValue()
        {
            return m_isNotGray;
        }

        public override Material GetModifiedMaterial(Material baseMaterial)
        {
            // Until the first SetValue no image is known, so the material passes through
            // unchanged.
            if (m_image == null)
                return baseMaterial;

            // Only the latest gray copy is kept. The previous one is destroyed and a new one is
            // built on every call, even when the flag is true.
            if (m_grayCopy != null)
                Destroy(m_grayCopy);
            var final_material = new Material(baseMaterial);
            final_material.shader = grayMaterial.shader;
            m_grayCopy = final_material;
            // When the flag is true the incoming material is returned; when it is false, the gray
            // copy is returned.
            baseMaterial = GetValue() ? baseMaterial : final_material;
            return baseMaterial;
        }
    } 
}
