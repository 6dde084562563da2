/*
 * Shows exactly one child from a prefab list, chosen by dividing the incoming value by the unit
 * and clamping the result to the list's index range; every other entry is deactivated.
 */
using pure.ui;
using pure.utils.memory;
using UnityEngine;

namespace mono.fbx
{
    public class AutoFightRangeEffect : MonoBehaviour, IValueField<float>
    {
        public float unit = 1;
        public GameObject[] prefabs;
        void IValueField<float>.SetValue(float val)
        {
            // With unit 1, a value of 2.7 truncates to 2 and then becomes index 1. Any value below
            // 2 units gives index 0.
            var idx = (int)(val / unit) - 1;
            if (idx < 0)
                idx = 0;

            if (idx >= prefabs.Length)
                idx = prefabs.Length - 1;

            for (var i = 0; i < prefabs.Length; i++)
            {
                GameObjectUtils.SetActive(prefabs[i], i == idx);
            }
        }

        float IValueField<float>.GetValue()
        {
            return 0;
        }
    }
}
