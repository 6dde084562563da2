/*
 * A SimpleTicker_Dll, limited to one per GameObject, that TickableMono components find through
 * their parents.
 */
using pure.scene;
using UnityEngine;

namespace game.mono.mono
{
    [DisallowMultipleComponent]
    public abstract class SceneTicker_Dll : SimpleTicker_Dll
    {
    }
}
