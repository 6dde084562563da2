using UnityEngine;
using game.ai.entity;
using pure.behavior;
using pure.stateMachine;
using pure.utils.mathTools;

namespace game.ai.firefx
{
    public abstract class BulletAction : BehaviorActionOverride<FireFxInput, FireFxOutput, BulletInput, BulletOutput>
    {
        /// <summary>
        /// Applies a facing from a direction according to the bullet's orientMode.
        /// </summary>
        protected static void UpdateRotate(Vector3 dir, IBullet bullet)
        {
            UpdateRotate(dir, bullet, Vector3.zero);
        }

        protected static void UpdateRotate(Vector3 dir, IBullet bullet, Vector3 euler)
        {
            switch (bullet.orientMode)
            {
                // In 2D mode only euler.y is added to the heading angle.
                case OrientMode.Orient2D:
                {
                    bullet.orientation = VectorMath.CalcOrientation(dir) + euler.y;
                    break;
                }
                case OrientMode.Orient3D:
                {
                    // A zero direction leaves the 3D rotation as it was, since a look rotation
                    // needs a direction.
                    if (dir != Vector3.zero)
                    {
                        var rot = Quaternion.identity;
                        rot.SetLookRotation(dir);
                        if (euler != Vector3.zero)
                            rot = rot*Quaternion.Euler(euler);
                        bullet.rotate = rot;
                    }
                    break;
                }

                case OrientMode.None:
                    return;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Turns vec about the vertical axis by the given degrees.
        /// </summary>
        protected static void Rotate(ref Vector3 vec, float degree)
        {
            vec = Quaternion.Euler(new Vector3(0, degree, 0)) * vec;
        }
    }
}
