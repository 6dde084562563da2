/*
 * Indexes a model's bones by a hash of their names, storing each bone's position in the supplied
 * list. Callers use it to look up a slot, or to fetch or replace the bone object by name or hash.
 * Slot lookups fall back to the public main slot when the name is empty or unknown.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using pure.database.kv;
using pure.scene.asset;
using UnityEngine;

namespace game.ai.entity
{
    public class BoneCollection: IDisposable, IBoneCollection
    {
        readonly HashMap<int,BoneSlot> _hash = new HashMap<int, BoneSlot>();
        private IList<FbxBone_Dll> _bones;
        public BoneSlot main;
        public void Update(IList<FbxBone_Dll> list)
        {
            // The index is cleared only when a different list is passed; reusing the same list
            // re-adds its bones on top of the existing entries.
            if (!Equals(_bones, list))
            {
                _bones = list;
                _hash.Clear();
            }
            if (list == null) return;
            for (int i = 0; i < list.Count; i++)
            {
                var b = list[i];
                if (b)
                {
                    var k = bone_hash(b.name);
                    _hash[k] = new BoneSlot(b, i);
                }
            }
        }

        static int bone_hash(string str)
        {
            // Null or empty names hash to 0, which GetSlot treats as the main slot.
            return string.IsNullOrEmpty(str) ? 0 : pure.utils.mathTools.GUID.GetHashCode(str);
        }

        public BoneSlot GetSlot(string bone)
        {
            return GetSlot(bone_hash(bone));
        }

        public BoneSlot GetSlot(int bone)
        {
            // Unknown hashes also return main, so a caller gets a slot even for a bone the model
            // lacks; use TryGet to tell the cases apart.
            if (bone == 0) return main;
            BoneSlot r;
            return _hash.TryGet(bone,out r)?r:main;
        }

        public bool TryGet(int bone,out BoneSlot s)
        {
            return _hash.TryGet(bone, out s);
        }

        public FbxBone_Dll Select(string bone)
        {
            return Select(bone_hash(bone));
        }

        public void Replace(int bone,FbxBone_Dll b)
        {
            BoneSlot item;
            // A bone is replaced only when it is already indexed and its stored position is inside
            // the current list. It is then replaced both in the index and in the list given to
            // Update.
            if (_bones != null && _hash.TryGet(bone, out item) && item.listPostition >= 0 &&
                item.listPostition < _bones.Count)
            {
                item = new BoneSlot(b, item.listPostition);
                _hash[bone] = item;
                _bones[item.listPostition] = b;
            }
        }

        [PublicAPI]
        public FbxBone_Dll Select(int bone)
        {
            if (_bones == null) return null;

            BoneSlot slot;
            if (!_hash.TryGet(bone,out slot))
                return null;
            var pos = slot.listPostition;
            // A stale position past the end of a shorter list yields null rather than an
            // exception.
            if (pos < 0 || pos >= _bones.Count)
                return null;
            return _bones[pos];
        }

        private bool _disposed;

        void do_dispose()
        {
            if (!_disposed)
            {
                
                _disposed = true;
            }
        }
        ~BoneCollection()
        {
            do_dispose();
        }
        public void Dispose()
        {
            do_dispose();
            GC.SuppressFinalize(this);
        }
    }
}
