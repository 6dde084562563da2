
/*
 * Sealed subclasses of pure.ui and game.ui types that add no members. TouchableRect is listed
 * under UI/TouchableRect and requires a RectTransform and a CanvasRenderer.
 */
namespace mono.ui.elements
{
    [UnityEngine.AddComponentMenu("UI/TouchableRect", 34)]
    [UnityEngine.RequireComponent(typeof(UnityEngine.RectTransform))]
    [UnityEngine.RequireComponent(typeof(UnityEngine.CanvasRenderer))]
    public sealed class TouchableRect : pure.ui.PTouchableRect_Dll
    {
    }

    public sealed class UIAnimation : game.ui.UIAnimation_Dll
    {
    }

    public sealed class UIMoviePlayer : pure.ui.PMoviePlayer_Dll
    {
    }

    public sealed class VocalSource : pure.ui.PVocalSource_Dll
    {
    }

    public sealed class WorldMap : game.ui.WorldMap_Dll
    {
    }
}
