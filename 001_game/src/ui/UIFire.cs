/*
 * Supplies a fixed data and relation auxiliary for a UI-only entity, and a base class for parts
 * attached to a 3D avatar image. Aux_UIFireData reports an active entity that cannot be pushed or
 * knocked flying and shows no blood, always hits in Hit mode, and treats every target as itself.
 * AvatarChild holds the image, part info and bone for a part, and it can pin a child transform to
 * the part's base bone.
 */
using game.ai;
using game.ai.entity;
using game.lua;
using game.mono.data;
using pure.stateMachine;
using pure.utils;
using pure.utils.memory;
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace game.ui
{
    internal class Aux_UIFireData : IAux_Data, IAux_Relation
    {

        int IAux_Data.careerId => BridgeCallEntity.careerId;

        bool IAux_Data.active => true;

        bool IAux_Data.canPush => false;

        bool IAux_Data.canHitFly => false;

        bool IAux_Data.showBloodFly => false;

        HitMode IAux_Data.hitMode => HitMode.Hit;

        AssistData IAux_Data.assist => default;

        float IAux_Data.dieAwayPossibility => default;

        int IAux_Data.pathFindLoopAdd => default;

        void IAuxiliary.SetEntity(IEntity entity) { }

        void IAuxiliary.Enter() { }

        void IAuxiliary.Exit() { }

        Relation IAux_Relation.GetRalationTo(IModelEntity target) => Relation.Self;

        void IAux_Data.SetModeTime(ActionMode m, double time) { }

        /// <summary>
        /// Because SetModeTime above does nothing, every mode reads back as 0.
        /// </summary>
        double IAux_Data.GetModeTime(ActionMode m) => 0;

        void IAux_Data.EnterAttack() { }
    }

    abstract class AvatarChild
    {
        internal AvatarImage3D_Dll image;
        internal AvatarImage3D_Dll.AvatarPart info;
        internal int bone;
        private int _base;

        /// <summary>
        /// Checks image first, so a missing image gives false rather than a dereference.
        /// </summary>
        internal bool instantLoad => image && image.instantLoad;

        internal abstract void Enter();
        internal abstract void Exit();
        internal abstract void Render();
        internal abstract void Change(RenderSlot slot);
        internal abstract void OnOrderChange(int v);
        internal abstract void ClearAnimator();
        internal virtual GameObject prefab => null;
        internal abstract Transform Find(int bone);

        protected void Invoke() => image.OnRenderChange();

        protected void SetLayer(GameObject go)
        {
            if (!go) return;
            var c = image.canvas;
            // Layers are only rewritten when the canvas opts in, using its cull mask for the
            // object's hierarchy.
            if (!c.autoLayer) return;
            GameObjectUtils.SetLayerRecusive(go.transform, c.cullMask);
        }

        protected void UpdateTransform(Transform child)
        {
            if (!child) return;
            // With no base bone name or mode None, the child is reset to its parent's origin.
            if (string.IsNullOrEmpty(info.baseBone) ||
                info.mode == BoneBundleMode.None)
            {
                child.localPosition = Vector3.zero;
                return;
            }
            // The bone hash is cached in _base, and zero means it has not been computed yet.
            if (_base == 0)
                _base = RoleBone.Hash(info.baseBone);
            var to = image.GetBone(_base);
            if (!to)
            {
                child.localPosition = Vector3.zero;
                return;
            }
            // Position mode copies only the world position; any other mode also copies rotation
            // and applies the bone's localScale as the child's localScale.
            switch (info.mode)
            {
                case BoneBundleMode.Position:
                    child.position = to.position;
                    return;
                default:
                    child.position = to.position;
                    child.rotation = to.rotation;
                    child.localScale = to.localScale;
                    return;
            }
        }
    }
}
