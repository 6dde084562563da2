/*
 * Declares a sealed MonoBehaviour component that adds no fields or methods.
 */
using UnityEngine;
using pure;
namespace dorlabex.config{
public sealed class FlyLandmark :MonoBehaviour{
}
}
