// Stand-in for the Unity engine: UnityEngine.AI, UnityEngine.Playables and UnityEngine.U2D. The code imports the first
// two namespaces without using their types, and names SpriteAtlas only as an asset type.
namespace UnityEngine.AI
{
    public static class NavMesh { }
}
namespace UnityEngine.Playables
{
    public struct Playable { }
}
namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object { }
}
