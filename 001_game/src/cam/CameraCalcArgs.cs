/*
 * Camera position, rotation and offset, passed together to ICameraOperator's Calc methods.
 */
using UnityEngine;

namespace game.cam
{
    public struct CameraCalcArgs
    {
        public Vector3      camPos;
        public Quaternion   camRotate;
        public Vector3      offset;
    }


}
