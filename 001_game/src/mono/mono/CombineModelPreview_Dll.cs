using UnityEngine;

namespace game.mono.mono
{
    public abstract class CombineModelPreview_Dll : MonoBehaviour
    {
    }
}
