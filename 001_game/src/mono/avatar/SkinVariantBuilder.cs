/*
 * Applies a skin variant to an object. It finds the AvatarInfo_Dll below the object, looks up the
 * variant for the "enhance" value, and puts that variant's materials on the matching renderers. It
 * then registers the object's bones and the variant's effects with effects.
 */
using pure.scene.asset;
using UnityEngine;

namespace game.mono.avatar
{
    public struct SkinVariantBuilder
    {
        public GameObject obj;
        public SkinBoneEffect effects;
        public int variant;

        private static AvatarInfo_Dll get_avatar(GameObject obj)
        {
            return obj.GetComponentInChildren<AvatarInfo_Dll>();
        }

        public void Execute()
        {
            if (!obj)
            {
                return;
            }

            var avatar = get_avatar(obj);

            if (!avatar)
            {
                return;
            }

            s_conditions[0].value = this.variant;
            if (!avatar.TryGet(s_conditions, out SkinVariant variant))
            {
                return;
            }

            Renderer[] rs = obj.GetComponentsInChildren<Renderer>();

            foreach (Renderer r in rs)
            {
                // With no smr set, every renderer changes; otherwise only renderers named like
                // smr.
                if (avatar.smr == null || avatar.smr.name == r.name)
                {
                    r.materials = variant.materials;
                }
            }

            if (effects != null)
            {
                // Bones are added first so that SkinBoneEffect can bind the effects that follow.
                var bones = obj.GetComponentsInChildren<FbxBone_Dll>();
                foreach (var bone in bones)
                {
                    effects.Add(bone);
                }
                foreach (var effect in variant.effects)
                {
                    effects.Add(effect);
                }
            }
        }

        /// <summary>
        /// Shared across calls; Execute overwrites its value each time.
        /// </summary>
        private static SkinVariantCondition[] s_conditions = new SkinVariantCondition[]
        {
            new SkinVariantCondition
            {
                name = "enhance",
            },
        };
    }
}
