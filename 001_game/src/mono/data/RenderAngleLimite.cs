/*
 * Serializable render-angle settings: a supported angle and an angle offset, optional mirroring
 * with a sector width, and camera facing with a vertical offset.
 */
using System;
using UnityEngine;

namespace game.mono.data {


    [Serializable]
    public struct RenderAngleLimite {
        public int supportAngle;
        public int angleOffset;
        public bool mirror;
        public float mirrorSector;

        public bool faceCamera;
        public float faceCameraOffsetY;
    }

}
