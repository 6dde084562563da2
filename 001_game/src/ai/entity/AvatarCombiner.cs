/*
 * Builds an avatar model under a root transform from a main render slot plus numbered auxiliary
 * parts, merging the parts' meshes into the main skinned mesh. ChangeModel and ChangeAuxilary only
 * record what changed as invalidation flags. DrawModel is the coroutine that later rebuilds, in
 * three steps. It rebuilds the main model when the mesh is flagged, then loads any parts still
 * missing a prefab, and finally runs a fresh MeshCombiner. success is cleared when a main or part
 * prefab fails to load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using game.mono.avatar;
using pure.assetdb;
using pure.scene.asset;
using pure.utils.debug;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine;

namespace game.ai.entity
{
    public class AvatarCombiner
    {
        readonly Dictionary<int, AvatarPart> _auxilary = new Dictionary<int, AvatarPart>();
        readonly Dictionary<string, FbxBone_Dll> _bonespace = new Dictionary<string, FbxBone_Dll>();
        RenderSlot _main;
        SkinnedMeshRenderer _smr;
        GameObject _prefab;
        readonly Transform _transform;
        InvalidateCache _invalidate;
        MeshCombiner _combine;
        readonly int _layer;
        public GameObject model { get; private set; }
        public bool success { get; private set; }
        public AvatarCombiner(GameObject root):this(root.transform)
        {
        }

        public AvatarCombiner(Transform root)
        {
            _transform = root;
            _layer = root.gameObject.layer;
        }

        /// <summary>
        /// Switching to a prefab object resets the main slot. A non-null prefab points the slot at
        /// RoleBone.Main, while a null prefab leaves the slot empty, so the rebuild loads from that
        /// empty slot's prefab address.
        /// </summary>
        public void ChangeModel(GameObject val)
        {
            if (_prefab != val)
            {
                _prefab = val;
                _main = new RenderSlot();
                if (_prefab)
                {
                    _main.index = RoleBone.Main;
                    _main.bone = RoleBone.Main;
                    _main.display = 16;
                }
                invalidate(InvalidateType.Mesh);
            }
        }

        public bool ChangeModel(RenderSlot val)
        {
            if (_main != val)
            {
                _main = val;
                // Dropping the cached prefab makes the rebuild load the main model from the new
                // slot's prefab address.
                _prefab = null;
                invalidate(InvalidateType.Mesh);
                return true;
            }
            return false;
        }

        public bool ChangeAuxilary(int aux, RenderSlot value)
        {
            // An unavailable slot means removal; the method reports true only when an entry for
            // that key existed.
            if (!value.Available())
            {
                AvatarPart part;
                if (_auxilary.TryGetValue(aux, out part))
                {
                    _auxilary.Remove(aux);
                    invalidate(InvalidateType.Prefab);
                    return true;
                }
                return false;
            }
            AvatarPart item;
            if (!_auxilary.TryGetValue(aux, out item))
            {
                item = new AvatarPart();
                _auxilary.Add(aux, item);
            }
            // A changed slot clears the cached prefab and avatar info, and that is what marks this
            // part for reloading in buildprocess.
            if (item.slot != value)
            {
                item.slot = value;
                item.prefab = null;
                item.avatar = null;
                invalidate(InvalidateType.Prefab);
                return true;
            }
            return false;
        }

        public IEnumerator DrawModel()
        {
            success = true;
            if (is_invalidate(InvalidateType.Mesh) || is_invalidate(InvalidateType.Prefab))
            {
                
                var e = buildprocess();
                while (e.MoveNext()) yield return null;
            }
        }

        IEnumerator buildprocess()
        {
            var loader = new PrefabLoader();
            if (_invalidate.Contains(InvalidateType.Mesh))
            {
                // The previous model and its bone map are removed first, so the names collected
                // below do not collide with old ones in Dictionary.Add. Bone names within one
                // model must still be unique, or Add throws.
                remove_model();
                if (!_prefab)
                {
                    var e = loader.Load(_main.prefab, AssetLife.SceneLife);
                    while (e.MoveNext()) yield return null;
                    if (!loader.prefab)
                    {
                        success = false;
                        yield break ;
                    }
                    _prefab = loader.prefab;
                }
                model = GameObjectUtils.Instantiate(_prefab);
                GameObjectUtils.SetActive(model, true);
                // Keeps the runtime instance out of saved scenes and builds.
                model.hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild;
                model.transform.SetParent(_transform, false);
                _smr = model.GetComponentInChildren<SkinnedMeshRenderer>();
                FbxBone_Dll[] bones = model.GetComponentsInChildren<FbxBone_Dll>();
                foreach (FbxBone_Dll fbxBone in bones)
                {
                    _bonespace.Add(fbxBone.name, fbxBone);
                }
                GameObjectUtils.SetLayerRecusive(model.transform,_layer);
            }
            // With no parts there is nothing to combine, so the flags are cleared and the main
            // model stays as instantiated.
            if (_auxilary.Count <= 0)
            {
                _invalidate.Clear();
                yield break;
            }
            IEnumerator e2;
            AvatarPart part;
            // Each pass fills the prefab of the first part still lacking one. The loop ends once
            // all parts are loaded or a load fails.
            while ((part = _auxilary.Values.FirstOrDefault(avatarPart => avatarPart.prefab == null)) != null)
            {
                e2 = loader.Load(part.slot.prefab, AssetLife.SceneLife);
                while (e2.MoveNext()) yield return null;
                if (!loader.prefab)
                {
                    success = false;
                    yield break;
                }
                part.prefab = loader.prefab;
                part.avatar = part.prefab.GetComponent<AvatarInfo_Dll>();
                if (!part.avatar)
                {
                    GlobalLogger.Error(string.Format("{0} has no AvatarInfo", part.prefab));
                    yield break;
                }
            }
            using (RecycleListVO<AvatarPart> vo = new RecycleListVO<AvatarPart>())
            {
                var list = vo.list;
                list.AddRange(_auxilary.Values);
                if (_combine != null)
                {
                    _combine.Dispose();
                }
                // Any previous combiner is disposed and replaced, so the combined mesh is rebuilt
                // from the full current part list.
                _combine = new MeshCombiner(1);
                _combine.Execute(_smr, list, _main);
                _invalidate.Clear();
            }
        }

        bool is_invalidate(InvalidateType type)
        {
            return _invalidate.Contains(type);
        }

        private void remove_model()
        {
            if (model != null)
            {
                // The reference is dropped at once, although Unity destroys the object only 0.1
                // seconds later.
                UnityEngine.Object.Destroy(model, 0.1f);
                model = null;
            }
            _bonespace.Clear();
        }

        void invalidate(InvalidateType type)
        {
            _invalidate.Add(type);
        }
        internal void Clear()
        {
            remove_model();
        }
        internal void OnEnable()
        {
            _invalidate.Add(InvalidateType.All);
        }

        /// <summary>
        /// Resets the main slot, parts, model and combiner and flags everything invalid, so nothing
        /// of the old avatar is reused after disabling.
        /// </summary>
        internal void OnDisable()
        {
            _prefab = null;
            _main = default(RenderSlot);
            _auxilary.Clear();
            remove_model();
            _smr = null;
            if (_combine != null)
            {
                _combine.Dispose();
                _combine = null;
            }
            _invalidate.Add(InvalidateType.All);
        }
    }
}
