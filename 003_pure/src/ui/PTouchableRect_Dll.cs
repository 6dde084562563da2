/*
 * An invisible Graphic: it builds no mesh and skips geometry updates, yet accepts every raycast
 * point, so its rect can catch pointer input.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace pure.ui
{
    public abstract class PTouchableRect_Dll : Graphic, ICanvasRaycastFilter
    {
        protected override void OnPopulateMesh(VertexHelper vh)
        {
        
        }

        protected override void UpdateGeometry()
        {
        
        }

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            return true;
        }
    }
}
