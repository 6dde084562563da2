using UnityEngine;
using UnityEngine.UI;
using pure.ui;


namespace mono.ui.elements
{
    public sealed class TextPrint : game.ui.TextPrint_Dll
    {
    }
}
