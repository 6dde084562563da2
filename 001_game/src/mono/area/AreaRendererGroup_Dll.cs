using game.cam;
using UnityEngine;

namespace game.mono.area
{
    /// <summary>
    /// Groups area renderers under one camera setting, which their planes line up with.
    /// </summary>
    public abstract class AreaRendererGroup_Dll : MonoBehaviour
    {
        public IsoCamData_Dll data;
    }
}
