/*
 * A position-only IMovable that the scene camera can follow. The constructor registers it as a
 * follower of SceneCenter.camCtrl when a controller exists, and Dispose unregisters it from that
 * same controller. MoveTo is the only way to move it and sets world and local position to the same
 * point; the other members are plain storage, and aoi and navScene always return null.
 */
using game.cam;
using game.manager;
using game.physic;
using pure.physic;
using UnityEngine;

namespace game.ai.scenetree
{
    public class CameraTarget : IMovable
    {
        /// <summary>
        /// Captured once at construction, so Dispose detaches from the controller it joined even if
        /// SceneCenter.camCtrl changes later; null means nothing was registered.
        /// </summary>
        private ICameraControl _ctrl;

        public CameraTarget()
        {
            _ctrl = SceneCenter.camCtrl;
            if (_ctrl != null)
            {
                _ctrl.AssignFollower(this);
            }
        }

        public Vector3 position    { get; private set; }
        public Vector3 localPosition { get; private set; }
        public float  radius      { get; set; }
        public float  height      { get; set; }
        public float  speed       { get; set; }
        public IAoiBlock aoiblock { get; set; }
        public IAoi       aoi       => null;
        public PhysicStatus physicStatus { get; set; }
        public Movement movement { get; set; }
        public Vector3    velocity    { get; set; }
        public Vector3    preferVelocity { get; set; }
        public float      maxSpeed    { get; set; }
        public int        triangle    { get; set; }
        public short      navLayer    { get; set; }
        public IPhysicScene navScene => null;
        public RvoData rvo { get; set; }

        public void MoveTo(Vector3 coords)
        {
            position = coords;
            localPosition = coords;
        }

        public float DistanceTo(IMovable tgt)
        {
            return (tgt.position - this.position).magnitude;
        }

        public void Dispose()
        {
            if (_ctrl != null)
            {
                _ctrl.RemoveFollower(this);
            }
        }
    }
}
