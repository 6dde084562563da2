using game.mono.avatar;
using UnityEngine;

namespace mono.fbx
{
    /// <summary>
    /// 换装套数据
    /// </summary>
    [CreateAssetMenu(menuName = "Create Morph Set")]
    public sealed class AvatarVariant : AvatarVariant_Dll
    {
    }
}
