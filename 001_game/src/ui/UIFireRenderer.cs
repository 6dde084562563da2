/*
 * Renderer that takes an existing object as its model and gets bone prefabs from an optional
 * avatar. On enter it copies the avatar's animation collection into the entity; on each tick it
 * copies the entity's collection back to the avatar; on exit it drops the reference.
 */
using System.Collections.Generic;
using game.ai.entity;
using UnityEngine;

namespace game.ui
{
    internal class UIFireRenderer : RendererCore
    {
        private AvatarImage3D_Dll _avatar;
        private AnimCollection _ac;

        public override GameObject GetPrefab(int bone)
        {
            // Returns null without an avatar.
            if (!_avatar)
                return default;
            
            return _avatar.BonePrefab(bone);
        }

        public UIFireRenderer(GameObject o, AvatarImage3D_Dll avatar)
        {
            model = o;
            transform = model.transform;
            _avatar = avatar;
            _ac = avatar?.anim;
            OnModelChanged();
        }


        /// <summary>
        /// Adds no materials.
        /// </summary>
        public override void GetMaterials(List<Material> to)
        {
        }

        protected override void OnEnter()
        {
            if (_ac != null)
                entity.animCollection.Copy(_ac);
        }

        protected override void OnTick()
        {
            _ac?.Copy(entity.animCollection);
        }

        protected override void OnExit()
        {
            // After exit, the null check in OnTick stops the syncing.
            _ac = null;
        }
    }
}
