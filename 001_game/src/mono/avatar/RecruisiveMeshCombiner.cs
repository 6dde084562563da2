/*
 * Merges the meshes of several avatar parts into one mesh on a SkinnedMeshRenderer, grouped by
 * material. For each part it takes materials and skin effects from a matching "enhance" variant
 * when the avatar has one. It collects the distinct materials in first-seen order and hands
 * effects for that part's bone to skinEffect. Then, for each material, it merges every part's
 * submesh that uses it into a temporary mesh. Those temporaries become separate submeshes of the
 * owned mesh, are destroyed, and the mesh and materials go to the renderer. Dispose destroys the
 * owned mesh.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using pure.utils.memory;
using UnityEngine;

namespace game.mono.avatar
{
    public class RecruisiveMeshCombiner : IDisposable
    {
        public SkinnedMeshRenderer smr;
        /// <summary>
        /// Holds one condition whose value is overwritten with each part's slot variant before the
        /// variant lookup, so Combine is not reentrant.
        /// </summary>
        [PublicAPI]
        public SkinVariantCondition[] conditions = new SkinVariantCondition[]
        {
            new SkinVariantCondition
            {
                name = "enhance",
            },
        };

        /// <summary>
        /// Optional collector; when it is null, part effects are not gathered.
        /// </summary>
        public SkinBoneEffect skinEffect;

        /// <summary>
        /// Owned combined mesh, destroyed by Dispose.
        /// </summary>
        private Mesh _mesh;

        public void Combine(List<AvatarPart> avatars)
        {
            AvatarInfo_Dll.Sort(avatars);

            using (var adPiece = new RecycleListVO<AvatarCombineInfo>())
            using (var meshListVo = new RecycleListVO<Mesh>())
            using (var slistTempV0 = new RecycleListVO<Material>())
            {
                var adList = adPiece.list;
                var slist_temp = slistTempV0.list;
                
                foreach (AvatarPart part in avatars)
                {
                    if (!part.avatar)
                    {
                        continue;
                    }
                    AvatarInfo_Dll ai = part.avatar;

                    if (!ai.mesh)
                    {
                        continue;
                    }

                    AvatarCombineInfo info = new AvatarCombineInfo
                    {
                        info = part,
                        materials = ai.materials,
                    };

                    var skinEffects = ai.effects;
                    
                    // Example: a part whose slot variant is 2 asks the avatar for a variant
                    // matching enhance = 2. If there is none, the avatar's own materials and
                    // effects stay in use.
                    conditions[0].value = part.slot.variant;
                    if (ai.TryGet(conditions, out var variant))
                    {
                        info.materials = variant.materials;
                        skinEffects = variant.effects;
                    }
                    
                    // The linear Contains check keeps first-seen order and drops duplicates.
                    foreach (Material m in info.materials)
                    {
                        if (!slist_temp.Contains(m))
                        {
                            slist_temp.Add(m);
                        }
                    }
                    
                    if (skinEffect != null && skinEffects != null)
                    {
                        // The loop variable shadows the field, so this.skinEffect is the
                        // collector. Only effects whose partId equals the slot's bone are added.
                        foreach (var skinEffect in skinEffects)
                        {
                            if (skinEffect.partId == part.slot.bone)
                            {
                                this.skinEffect.Add(skinEffect);
                            }
                        }
                    }

                    adList.Add(info);
                }

                // With no materials collected, the renderer is left untouched.
                if (slist_temp.Count == 0)
                {
                    return;
                }

                var mList = meshListVo.list;
                foreach (Material t in slist_temp)
                {
                    using (var cimVO = new RecycleListVO<CombineInstance>())
                    {
                        var cims = cimVO.list;
                        foreach (var ad in adList)
                        {
                            AvatarInfo_Dll ai = ad.avatar;
                            if (!ai || !ai.mesh)
                            {
                                continue;
                            }

                            Material[] adMats = ad.materials;

                            int adMat = -1;
                            // From each part, only the first submesh index that uses this material
                            // is taken.
                            for (int j = 0; j < adMats.Length; j++)
                            {
                                if (adMats[j] == t)
                                {
                                    adMat = j;
                                    break;
                                }
                            }

                            if (adMat != -1)
                            {
                                var ci = new CombineInstance {subMeshIndex = adMat, mesh = ai.mesh, transform = Matrix4x4.identity};
                                cims.Add(ci);
                            }
                        }

                        if (cims.Count == 0)
                        {
                            continue;
                        }

                        Mesh combineMesh = new Mesh();
                        // mergeSubMeshes true yields a single submesh for this material;
                        // useMatrices false leaves vertices as authored.
                        combineMesh.CombineMeshes(cims.ToArray(), true, false);
                        mList.Add(combineMesh);
                    }
                }

                if (mList.Count == 0)
                {
                    return;
                }

                using (var ciV0 = new RecycleListVO<CombineInstance>())
                {
                    var cList = ciV0.list;

                    for (int i = 0; i < mList.Count; i++)
                    {
                        CombineInstance ci = new CombineInstance
                        {
                            mesh = mList[i],
                            subMeshIndex = 0,
                            transform = Matrix4x4.identity
                        };
                        cList.Add(ci);
                    }

                    if (cList.Count == 0)
                    {
                        return;
                    }

                    _mesh = new Mesh
                    {
                        name = "__combine_mesh__",
                        hideFlags = HideFlags.DontSave
                    };
                    // mergeSubMeshes false keeps each per-material mesh as its own submesh, in
                    // mList order.
                    _mesh.CombineMeshes(cList.ToArray(), false, false);
                    foreach (Mesh mesh in mList)
                    {
                        // CombineMeshes has copied the temporaries' data into _mesh, so they can
                        // be destroyed.
                        UnityEngine.Object.DestroyImmediate(mesh);
                    }
                }

                smr.sharedMesh = _mesh;
                // The renderer receives the distinct materials in first-seen order.
                smr.sharedMaterials = slist_temp.ToArray();
            }
        }

        /// <summary>
        /// Only the disposing path destroys the mesh; the finalizer passes false, so it destroys
        /// nothing.
        /// </summary>
        private void do_dispose(bool disposing)
        {
            if (disposing && _mesh)
            {
                UnityEngine.Object.DestroyImmediate(_mesh);
                _mesh = null;
            }
        }

        ~RecruisiveMeshCombiner()
        {
            do_dispose(false);
        }

        public void Dispose()
        {
            do_dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Pairs a part with the materials chosen for it, either the variant's or the avatar's own.
        /// </summary>
        private struct AvatarCombineInfo
        {
            public AvatarPart info;
            public Material[] materials;

            public AvatarInfo_Dll avatar => info.avatar;
        }
    }
}
