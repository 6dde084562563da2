/*
 * Holds camera tuning values as a ScriptableObject asset: follow offsets, clip planes, field of
 * view, layers to skip, third-person distance range, pitch and yaw limits and easing amounts.
 */
using pure.scene.enumerators;
using pure.refactor;
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace game.cam
{
    public abstract class CameraData_Dll : ScriptableObject
    {
        public Vector3 offset = new Vector3(0f, 2f, 0f);
        public Vector3 backward = new Vector3(0, 5f, -10f);
        public Vector3 fpsOffset;
        [LayerType] public int ignoreLayers;
        public float fov = 39f;
        public float nearClipPlane = 0.01f;
        public float farClipPlane = 1000f;
        [Range(0f, 1f)]
        public float elaticity = 0.5f;
        public float tpsMaxDistance = 7f;
        public float tpsMinDistance = 1f;
        /// <summary>
        /// Serialized data stored under the former key offset is read into this field.
        /// </summary>
        [FormerlySerializedAs("offset")] public Vector3 tpsOffset = new Vector3(0f, 1f, 0.0f);

        public Vector2 pitchLimit = new Vector2(-120, 120);
        public Vector2 yawLimit = new Vector2(-360, 360);
        [Range(0f, 1f)]
        public float restoreElaticity = 0.1f;
    }
}
