/*
 * Serialized skin variant: the conditions under which it applies, plus the materials and bone
 * effects to use.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game.mono.avatar
{
    [System.Serializable]
    public class SkinVariant
    {
        public SkinVariantCondition[] conditions = new SkinVariantCondition[0];
        public Material[] materials = new Material[0];

        public SkinEffect[] effects = new SkinEffect[0];


        /// <summary>
        /// 是否匹配给定条件
        /// </summary>
        /// <param name="list">条件组</param>
        /// <returns></returns>
        public bool Match(IList<SkinVariantCondition> list)
        {
            // Fails only when a name matches with a different value; names absent from the list
            // are ignored. Example: {enhance=2} matches {enhance=2} and an empty list, but not
            // {enhance=1}.
            foreach (var condition in conditions)
            {
                foreach (var condition2 in list)
                {
                    if (condition2.name == condition.name && condition2.value != condition.value)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

    }
}
