/*
 * Component that only holds a serialized UIType value, type.
 */
using UnityEngine;

namespace pure.ui
{
    public abstract class UIPrefabRoot_Dll : MonoBehaviour
    {
        public UIType type;
    }
}
