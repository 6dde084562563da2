/*
 * Exposes three inspector values through explicit ISteeringSource and IWanderSource
 * implementations. Each getter returns its field unchanged, so these values are reachable only
 * through those interfaces.
 */
using game.ai;
using game.ai.entity;
using UnityEngine;

namespace mono.fbx
{
    
    public class GuardSetting : MonoBehaviour, ISteeringSource, IWanderSource
    {
        public float smooth;
        public float radius;
        public float circleSpeed;

        float ISteeringSource.GetSmooth()
        {
            return smooth;
        }

        float IWanderSource.GetRadius()
        {
            return radius;
        }

        float IWanderSource.GetCircleSpeed()
        {
            return circleSpeed;
        }
    }
}
