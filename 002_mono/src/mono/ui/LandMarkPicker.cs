/*
 * Places a 3D graphic's model at a landmark: Modify finds the landmark component on the canvas
 * space and copies the world position and rotation of the entry at index.
 */
using game.ui;
using pure.ui;
using UnityEngine;

namespace mono.ui
{
    public sealed class LandMarkPicker : LankMarkPicker_Dll
    {
        
    }
    
    public abstract class LankMarkPicker_Dll : UnityEngine.EventSystems.UIBehaviour, IValueField<int>, IGraphic3DModifier
    {
        public int index;
        
        /// <summary>
        /// Leaves the model untouched if the canvas, its space, the landmark component or the
        /// indexed entry is missing; scale is not copied.
        /// </summary>
        void IGraphic3DModifier.Modify(Graphic3D g, GameObject m)
        {
            Canvas3D_Dll canvas3D = g.canvas;
            if (!canvas3D)
                return;
            UnityEngine.Transform space = canvas3D.space;
            if (!space)
                return;
            Canvas3DLandMark_Dll component = space.GetComponent<Canvas3DLandMark_Dll>();
            if (!component)
                return;

            var dest = component.GetPosition(index);
            if (!dest)
                return;
            m.transform.position = dest.position;
            m.transform.rotation = dest.rotation;
        }

        void IValueField<int>.SetValue(int val)=>index= val;

        int IValueField<int>.GetValue()=> index;
    }
}
