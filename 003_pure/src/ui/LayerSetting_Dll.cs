/*
 * Holds a serialized list of canvases, empty by default, and has no logic of its own.
 */
using UnityEngine;

namespace pure.ui
{
    public abstract class LayerSetting_Dll : MonoBehaviour
    {
        public Canvas[] canvas = new Canvas[0];
    }
}
