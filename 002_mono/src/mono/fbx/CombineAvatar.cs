/*
 * In play mode, Start builds one combined skinned mesh for this object. It first collects the
 * FbxBone_Dll components under root into a SkinBoneEffect. It then turns each part prefab that
 * carries an AvatarInfo_Dll into an AvatarPart, with a render slot keyed by the hashed smrName and
 * the chosen variant. The renderer, the bone effect and those parts go to a
 * RecruisiveMeshCombiner, and the bone effect is then played. OnDestroy disposes the combiner, and
 * in edit mode Start does nothing.
 */
using System.Collections.Generic;
using game.ai.entity;
using game.mono.avatar;
using pure.refactor;
using pure.scene.asset;
using UnityEngine;

namespace mono.fbx
{
    /// <summary>
    /// 换装用prefab,机关实际引用对象
    /// </summary>
    [ExecuteInEditMode, RequireComponent(typeof(SkinnedMeshRenderer))]
    public class CombineAvatar : MonoBehaviour
    {
        [Label("Class")]
        public string career;

        [Label("Kit")]
        public int set;

        /// <summary>
        /// This value is copied into every part's render slot.
        /// </summary>
        [Range(0, 6)]
        public int variant;

        [HideInInspector]
        public AvatarPrefabLinker[] parts = new AvatarPrefabLinker[0];

        public GameObject root;

        private SkinnedMeshRenderer _skin;
        private readonly SkinBoneEffect _skinEffect = new SkinBoneEffect();
        private Mesh _mesh;
        private RecruisiveMeshCombiner _comb;

        public void Start()
        {
            if (!Application.isPlaying)
                return;
            draw();
        }

        protected void OnDestroy()
        {
            destroy_mesh();
        }

        
        private void draw()
        {
            // A disabled component builds nothing and keeps any earlier combiner.
            if (!enabled)
                return;

            // Any previous combiner is disposed before the rebuild, so two combiners never work on
            // the same renderer.
            destroy_mesh();

            _skin = GetComponent<SkinnedMeshRenderer>();

            // The effect is cleared first so that repeated draws do not add the same bones twice.
            _skinEffect.Clear();
            if (root)
            {
                foreach (var fb in root.GetComponentsInChildren<FbxBone_Dll>())
                    _skinEffect.Add(fb);
            }

            var list = new List<AvatarPart>();
            foreach (var pair in parts)
            {
                // Entries with no prefab, or whose prefab lacks AvatarInfo_Dll, are skipped
                // without error.
                if (pair.prefab)
                {
                    var info = pair.prefab.GetComponent<AvatarInfo_Dll>();
                    if (info)
                    {
                        var part = new AvatarPart
                        {
                            avatar = info,
                            slot = new RenderSlot
                            {
                                bone = RoleBone.Hash(info.smrName),
                                variant = (int) variant
                            }
                        };
                        list.Add(part);
                    }
                }
            }

            // With no usable parts, _comb stays null and the bone effect is not played.
            if (list.Count == 0)
                return;

            _comb = new RecruisiveMeshCombiner
            {
                smr = _skin,
                skinEffect = _skinEffect
            };

            // Combine runs before Play, so the effect starts only after the mesh has been built.
            _comb.Combine(list);
            _skinEffect.Play();
        }

        private void destroy_mesh()
        {
            if (_comb != null)
                _comb.Dispose();

            _comb = null;
        }
    }
}
