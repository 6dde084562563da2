/*
 * Places the camera at the offset turned by the entity's rotation, so it moves and turns with the
 * entity, and reuses the entity's orientation.
 */
using game.ai.entity;
using UnityEngine;

namespace game.cam
{
    public class CameraOperator_Fps : ICameraOperator
    {
        Vector3 ICameraOperator.CalcPosition(IModelEntity entity, CameraCalcArgs arg)
        {
            return entity.rotate * arg.offset + entity.position;
        }

        float ICameraOperator.CalcOrientation(IModelEntity entity, CameraCalcArgs args)
        {
            return entity.orientation;
        }
    }
}
