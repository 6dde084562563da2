/*
 * Places the camera at the offset rotated to face from the current camera toward the entity on the
 * ground plane.
 */
using game.ai.entity;
using pure.utils.mathTools;
using UnityEngine;

namespace game.cam
{
    public class CameraOperator_Tps : ICameraOperator
    {
        Vector3 ICameraOperator.CalcPosition(IModelEntity entity, CameraCalcArgs args)
        {
            Vector3 rt = entity.position - args.camPos;
            rt.y = 0f;
            // A camera directly above the entity gives a zero flat direction, so forward stands in
            // for it.
            if (rt.magnitude == 0f)
                rt = Vector3.forward;

            Quaternion qua = Quaternion.LookRotation(rt.normalized, Vector3.up);

            return entity.position + qua * args.offset;
        }

        float ICameraOperator.CalcOrientation(IModelEntity entity, CameraCalcArgs args)
        {
            return VectorMath.CalcOrientation(args.offset.normalized);
        }
    }
}
