/*
 * Builds a renderer's mesh and materials for a set of avatar parts. After sorting the parts,
 * Execute creates MeshInstance objects at this combiner's LOD, each collecting from the part list,
 * until the list is empty or 100 have been made. A single instance is assigned to the
 * SkinnedMeshRenderer as is. Several are merged into one generated mesh, with one submesh and one
 * material per instance. Dispose releases the instances, returns the pooled list and destroys the
 * generated mesh.
 */
using System.Collections.Generic;
using game.ai.entity;
using pure.utils.memory;
using UnityEngine;

namespace game.mono.avatar
{
    /// <summary>
    /// 合并玩家外观
    /// </summary>
    internal class MeshCombiner : System.IDisposable
    {
        private readonly int _lod;

        /// <summary>
        /// Reused one-slot array for the single-instance case, so each call avoids an allocation.
        /// </summary>
        private static readonly Material[] s_mats = new Material[1];

        private List<MeshInstance> _instances = ListPool<MeshInstance>.Get();
        private Mesh _generateMesh;

        public MeshCombiner(int lod)
        {
            _lod = lod;
        }


        internal void Execute(SkinnedMeshRenderer smr, List<AvatarPart> avatars, RenderSlot main)
        {
            AvatarInfo_Dll.Sort(avatars);

            int count = 0;
            while (count++ < 100 && avatars.Count > 0)
            {
                var instance = new MeshInstance(_lod);
                instance.Collect(avatars, main);
                _instances.Add(instance);
            }
            int instance_count = _instances.Count;

            // With no instances the renderer is left unchanged.
            if (instance_count == 1)
            {
                combine_single_instance(smr);
                return;
            }
            if (instance_count > 1)
            {
                combine_multi_instance(smr);
            }
        }

        private void combine_single_instance(SkinnedMeshRenderer smr)
        {
            MeshInstance mInst = _instances[0];
            smr.sharedMesh = mInst.mesh;
            s_mats[0] = mInst.material;
            smr.sharedMaterials = s_mats;
            // Cleared so the static array does not keep the material alive.
            s_mats[0] = null;
        }

        private void combine_multi_instance(SkinnedMeshRenderer smr)
        {
            CombineInstance[] sources = new CombineInstance[_instances.Count];
            Material[] mats = new Material[sources.Length];
            for (int i = 0; i < sources.Length; i++)
            {
                MeshInstance instance = _instances[i];
                sources[i] = new CombineInstance {mesh = _instances[i].mesh};
                mats[i] = instance.material;
            }
            _generateMesh = new Mesh
            {
                name = "__multi_avatar_combine__",
                hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild
            };
            // mergeSubMeshes false gives one submesh per source mesh, in order, so submesh i uses
            // mats[i]. useMatrices false ignores the instance transforms.
            _generateMesh.CombineMeshes(sources, false, false);

            smr.sharedMesh = _generateMesh;
            smr.sharedMaterials = mats;
        }

        public void Dispose()
        {
            if (_instances != null)
            {
                for (int i = 0; i < _instances.Count; i++)
                {
                    _instances[i]?.Dispose();
                }
                // The list came from ListPool and goes back to it; setting it to null makes a
                // second Dispose skip this block.
                ListPool<MeshInstance>.Release(_instances);
                _instances = null;
            }

            if (_generateMesh)
            {
                Object.DestroyImmediate(_generateMesh);
                _generateMesh = null;
            }
        }
    }
}
