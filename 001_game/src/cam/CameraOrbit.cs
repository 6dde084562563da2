/*
 * Yaw and pitch deltas for one free camera rotation, as taken by ICameraControl.Rotate.
 */
namespace game.cam
{
    public struct CameraOrbit
    {
        public float deltaYaw;
        public float deltaPitch;
    }
}
