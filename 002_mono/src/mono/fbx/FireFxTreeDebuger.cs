using UnityEngine;

namespace mono.fbx
{
    /// <summary>
    /// 特效树调试
    /// </summary>
    public class FireFxTreeDebuger : MonoBehaviour
    {
    }
}
