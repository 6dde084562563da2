/*
 * Sealed NavSwitcher_Dll subclass registered as "nav_switcher" with area and root tags.
 */
using game.mono.mono;
using pure.utils.dlltools;
using UnityEngine;

namespace mono.scene {
    [MonoDll( "nav_switcher", tags: MonoDllTags.area | MonoDllTags.root ) ]
    public sealed class NavSwitcher : NavSwitcher_Dll {
    }
}
