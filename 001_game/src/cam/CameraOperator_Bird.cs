/*
 * Places the camera at the offset rotated only by the camera's yaw around the entity, and takes
 * orientation from the offset's direction.
 */
using game.ai.entity;
using pure.utils.mathTools;
using UnityEngine;

namespace game.cam
{
    public class CameraOperator_Bird : ICameraOperator
    {
        Vector3 ICameraOperator.CalcPosition(IModelEntity entity, CameraCalcArgs arg)
        {
            Vector3 eu = arg.camRotate.eulerAngles;
            // Zeroing pitch and roll keeps camera tilt from changing the offset's height.
            eu.x = eu.z = 0;
            Quaternion qua = Quaternion.Euler(eu);

            return entity.position + qua * arg.offset;
        }

        float ICameraOperator.CalcOrientation(IModelEntity entity, CameraCalcArgs arg)
        {
            return VectorMath.CalcOrientation(arg.offset.normalized);
        }
    }
}
