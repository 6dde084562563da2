using System.Collections.Generic;
using UnityEngine;

namespace game.mono.avatar
{
    /// <summary>
    /// What a part prefab gives to a combined avatar: its mesh, materials and skin effects, the
    /// skinned renderer they belong to, and variants chosen by conditions.
    /// </summary>
    public abstract class AvatarInfo_Dll : MonoBehaviour
    {
        public Mesh mesh;
        public SkinnedMeshRenderer smr;
        public string smrName = string.Empty;
        public Material[] materials = new Material[0];
        public SkinEffect[] effects = new SkinEffect[0];
        public SkinVariant[] variants = new SkinVariant[0];

        /// <summary>
        /// The first variant that matches the conditions.
        /// </summary>
        public bool TryGet(IList<SkinVariantCondition> conditions, out SkinVariant variant)
        {
            foreach (var v in variants)
            {
                if (v != null && v.Match(conditions))
                {
                    variant = v;
                    return true;
                }
            }
            variant = null;
            return false;
        }

        /// <summary>
        /// Orders the parts so that parts drawn with the same first material come together, then
        /// by the bone of their slot.
        /// </summary>
        public static void Sort(List<AvatarPart> parts)
        {
            parts.Sort((a, b) =>
            {
                var c = material_key(a).CompareTo(material_key(b));
                return c != 0 ? c : a.slot.bone.CompareTo(b.slot.bone);
            });
        }

        private static int material_key(AvatarPart p)
        {
            if (p.avatar == null || p.avatar.materials.Length == 0 || !p.avatar.materials[0])
            {
                return 0;
            }
            return p.avatar.materials[0].GetInstanceID();
        }
    }
}
