/*
 * Builds a model entity for UI display from a scene object. It uses the object's position,
 * rotation, name and instance ID, is led by the client, cannot move (speed reads 0 and ignores
 * writes), and carries a UIFireRenderer that wraps the object and the optional avatar.
 */
using game.ai.client;
using game.ai.entity;
using pure;
using pure.utils.memory;
using UnityEngine;

namespace game.ui
{
    internal class UIFireHero : ModelEntity
    {
        public override float speed
        {
            get => 0f;
            set { }
        }

        internal UIFireHero(GameObject obj, AvatarImage3D_Dll avatar = null)
        {
            navLayer = -1;
            rotate = obj.transform.rotation;
            MoveTo(obj.transform.position);

            name = obj.name;
            runtimeId = obj.GetInstanceID();
            aiLeader = AILeading.ByClient;
            Attach<UIFireRenderer>(new UIFireRenderer(obj, avatar));
        }
    }
}
