/*
 * Holds a serialized list of components, empty by default, and has no logic of its own.
 */
using UnityEngine;

namespace pure.ui
{
    public abstract class MultiLangCollection_Dll : MonoBehaviour
    {
        public Component[] multiLangList = new Component[0];
    }
}
