using UnityEngine;

namespace pure.utils.memory
{
    public static partial class GameObjectUtils
    {
        /// <summary>
        /// A fresh, unpooled copy of prefab; null when there is no prefab.
        /// </summary>
        public static GameObject Instantiate(this GameObject prefab)
        {
            return prefab ? Object.Instantiate(prefab) : null;
        }

        /// <summary>
        /// The first T under model (inactive ones included) on an object named bone, or null.
        /// </summary>
        public static T FindBone<T>(GameObject model, string bone) where T : Component
        {
            if (!model || string.IsNullOrEmpty(bone)) return null;
            foreach (var c in model.GetComponentsInChildren<T>(true))
                if (c.name == bone)
                    return c;
            return null;
        }
    }
}
