/*
 * Supplies the prefabs that should be instantiated ahead of time.
 */
using UnityEngine;

namespace pure.ui
{
    public interface IPreInstantiatable
    {
        GameObject[] GetInstantiatePrefabs();
    }
}
