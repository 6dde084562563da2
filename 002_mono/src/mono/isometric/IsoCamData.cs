/*
 * Empty subclass of IsoCamData_Dll that can be created as an asset from the Create menu.
 */
using game.cam;
using UnityEngine;

namespace mono.isometric
{
    [CreateAssetMenu(menuName = "Create 2.5D Camera Settings Data")]
    public class IsoCamData : IsoCamData_Dll
    {
        
    }
}
