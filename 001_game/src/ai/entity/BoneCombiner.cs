/*
 * Tracks which prefab each auxiliary bone should carry and rebuilds those bone bindings as a
 * coroutine. Change records or removes a render slot per aux key and marks the prefab state
 * invalid. DrawModel runs build_process only while something is invalid. build_process loads every
 * missing prefab, indexes the root's FbxBone_Dll children by RoleBone.Hash of their names, and
 * hands each loaded prefab to the bone whose hash equals its aux key. OnEnable and OnDisable set
 * every invalidation bit, so the next DrawModel does a full rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using pure.scene.asset;
using pure.utils.debug;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine;


namespace game.ai.entity
{
    public struct BoneSlot
    {
        public Vector3 position, offset, scale;
        public Quaternion rotate;
        internal int listPostition;

        /// <summary>
        /// Captures a bone's world pose. Rotation is the transform's rotation combined with the
        /// bone's Euler angles. Scale multiplies per axis by lossyScale. Offset is bone.position
        /// turned by that rotation and then scaled, so (1,0,0) with no rotation and scale (2,2,2)
        /// gives (2,0,0).
        /// </summary>
        internal BoneSlot(FbxBone_Dll bone, int idx)
        {
            var tf = bone.transform;
            position = bone.transform.position;
            rotate = tf.rotation * Quaternion.Euler(bone.rotate);
            scale = Vector3.Scale(bone.scale, tf.lossyScale);
            offset = Vector3.Scale(rotate * bone.position, scale);
            listPostition = idx;
        }
    }

    public class BoneCombiner
    {
        private Transform _transform;
        private InvalidateCache _invalidate;
        private readonly int _layer;
        public bool success { get; private set; }
        /// <summary>
        /// Keyed by aux id; build_process matches these keys against RoleBone.Hash of bone names.
        /// </summary>
        private Dictionary<int, BonePart> _auxilary = new Dictionary<int, BonePart>();
        private readonly Dictionary<int, FbxBone_Dll> _bones = new Dictionary<int, FbxBone_Dll>();
        
        public BoneCombiner(Transform root)
        {
            _transform = root;
            _layer = root.gameObject.layer;
        }

        public bool Change(int aux, RenderSlot value)
        {
            // An unavailable slot clears the binding. It returns true only when an entry was
            // actually removed.
            if (!value.Available())
            {
                if (_auxilary.ContainsKey(aux))
                {
                    _auxilary.Remove(aux);
                    Invalidate(InvalidateType.Prefab);
                    return true;
                }

                return false;
            }
            
            if (!_auxilary.TryGetValue(aux, out var bonePart))
            {
                bonePart = new BonePart();
                _auxilary.Add(aux, bonePart);
            }

            // A changed slot drops the loaded prefab so that build_process loads it again.
            if (bonePart.file != value)
            {
                bonePart.prefab = null;
                bonePart.file = value;
                Invalidate(InvalidateType.Prefab);
                return true;
            }

            return false;
        }

        public IEnumerator DrawModel()
        {
            // Reset each draw; build_process sets it false only if a prefab load fails.
            success = true;
            if (IsInvalidate(InvalidateType.Render) || IsInvalidate(InvalidateType.Prefab))
            {
                var e = build_process();
                while (e.MoveNext()) yield return null;
            }
        }

        private IEnumerator build_process()
        {
            using (var recycle = new RecycleListVO<FbxBone_Dll>())
            {
                // Detaches prefabs from the previous bindings before rebinding, so bones no longer
                // listed lose theirs.
                foreach (var fb in _bones.Values) fb.prefab = null;
                _bones.Clear();

                var loader = new pure.assetdb.PrefabLoader();
                if (_auxilary.Count > 0)
                {
                    BonePart bonePart;
                    // Parts are picked one at a time until none lacks a prefab. Prefabs loaded
                    // before a failure stay set and are not reloaded on the next run.
                    while ((bonePart = _auxilary.Values.FirstOrDefault(o => !o.prefab)) != null)
                    {
                        var it = loader.Load(bonePart.file.prefab);
                        while (it.MoveNext()) yield return null;
                        if (!loader.prefab)
                        {
                            // Leaves early without clearing _invalidate, so the next DrawModel
                            // tries the whole build again.
                            success = false;
                            yield break;
                        }

                        bonePart.prefab = loader.prefab;
                    }

                    var list = recycle.list;
                    _transform.GetComponentsInChildren(list);
                    var duplicate = new Dictionary<int, FbxBone_Dll>(); // 查重
                    try
                    {
                        for (var i = 0; i < list.Count; i++)
                        {
                            var bone = list[i];
                            var hash = RoleBone.Hash(bone.name);
                            // The first bone with a given name hash wins and gets the root's
                            // layer; later ones are only logged.
                            if (!duplicate.ContainsKey(hash))
                            {
                                duplicate.Add(hash, bone);
                                bone.gameObject.layer = _layer;
                            }
                            else
                            {
                                GlobalLogger.Error($"{_transform} fxbone [{bone.name}] conflict");
                            }
                        }

                        // Aux keys with no matching bone are skipped and get no binding.
                        foreach (var kv in _auxilary)
                            if (duplicate.TryGetValue(kv.Key, out var fxBone))
                            {
                                fxBone.prefab = kv.Value.prefab;
                                _bones.Add(kv.Key, fxBone);
                            }
                    }
                    catch (Exception e)
                    {
                        GlobalLogger.Error(e);
                    }
                }

                // Runs even when there are no aux parts, so an emptied set still counts as built.
                _invalidate.Clear();
            }
        }

        protected bool IsInvalidate(InvalidateType type)
        {
            return _invalidate.Contains(type);
        }

        private void Invalidate(InvalidateType type)
        {
            _invalidate.Add(type);
        }

        internal void OnEnable()
        {
            // ~0 sets every invalidation bit at once.
            _invalidate.Add((InvalidateType) (~0));
        }

        internal void OnDisable()
        {
            _auxilary.Clear();
            Invalidate((InvalidateType)(~0));
            foreach (var bone in _bones.Values)
            {
                bone.prefab = null;
            }

            _bones.Clear();
        }
        
        class BonePart
        {
            internal GameObject prefab;
            internal RenderSlot file;
        }
    }
}
