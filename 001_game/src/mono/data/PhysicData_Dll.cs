/*
 * Abstract component that only stores movement and collision settings with defaults, such as speed
 * 8 and weight 10, for other code to read; it has no behaviour of its own.
 */
using UnityEngine;
using game.physic;

namespace game.mono.data
{
    public abstract class PhysicData_Dll : MonoBehaviour
    {
        public float speed = 8;
        public float orientInterpolate; //*是否做转向的插值
        public int weight = 10;
        public int collideLevel = 10;
        public bool syncAnimator;
        public RvoData rvoData= new RvoData();
        public SpeedData[] speedData = new SpeedData[0];
        public HitAnimationTime hitTime= HitAnimationTime.Default;
    }
}
