/*
 * Empty MonoBehaviour with no fields or methods of its own.
 */
using pure.utils;
using UnityEngine;

namespace mono.fbx
{
    public class SceneViewCamera : MonoBehaviour
    {
    }
}
