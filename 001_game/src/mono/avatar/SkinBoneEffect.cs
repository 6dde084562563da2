/*
 * Binds effect prefabs to named bones, matching bones and effects by bone name. Play writes each
 * bound effect's prefab onto its bone, Stop clears those prefabs and effects, and Clear also
 * forgets the bones. Bones must be added before their effects, because an effect for an unknown
 * bone name is ignored.
 */
using System.Collections.Generic;
using pure.scene.asset;
using UnityEngine;

namespace game.mono.avatar
{
    public class SkinBoneEffect
    {

        private Dictionary<string, BindEffect> _binds = new Dictionary<string, BindEffect>();

        /// <summary>
        /// A second, different bone with a known name replaces the first, whose prefab is cleared.
        /// </summary>
        public void Add(FbxBone_Dll bone)
        {
            BindEffect effect;
            if (_binds.TryGetValue(bone.name, out effect))
            {
                if (effect.bone != bone)
                {
                    if (effect.bone)
                    {
                        effect.bone.prefab = null;
                    }
                    effect.bone = bone;
                }
            }
            else
            {
                _binds.Add(bone.name, new BindEffect {bone = bone});
            }
        }

        public void Add(SkinEffect effect)
        {
            BindEffect bind;
            if (_binds.TryGetValue(effect.bone, out bind))
            {
                bind.effect = effect;
            }
        }


        public void Clear()
        {
            foreach (var bind in _binds.Values)
            {
                if (bind.bone)
                {
                    bind.bone.prefab = null;
                }
            }
            _binds.Clear();
        }

        /// <summary>
        /// Keeps the bone bindings, so new effects can be added and played again.
        /// </summary>
        public void Stop()
        {
            foreach (var bind in _binds.Values)
            {
                if (bind.bone)
                {
                    bind.bone.prefab = null;
                }
                bind.effect = null;
            }
        }

        /// <summary>
        /// Bones without an effect get a null prefab.
        /// </summary>
        public void Play()
        {
            foreach (var bind in _binds.Values)
            {
                FbxBone_Dll bone = bind.bone;
                if (bone)
                {
                    bone.prefab = bind.effect != null
                        ? bind.effect.prefab
                        : null;
                }
            }
        }

        private class BindEffect
        {
            public FbxBone_Dll bone;
            public SkinEffect effect;
        }
    }


    /// <summary>
    /// Serialized effect data. bone is the name matched against the bind keys, and partId is
    /// compared with the slot bone in RecruisiveMeshCombiner.
    /// </summary>
    [System.Serializable]
    public class SkinEffect
    {
        public string part;
        public int partId;

        public string bone;
        public int boneId;

        public GameObject prefab;
    }
}
