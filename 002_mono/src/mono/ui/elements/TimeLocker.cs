using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace mono.ui.elements
{
    public sealed class TimeLocker : game.ui.TimeLocker_Dll
    {
    }
}
