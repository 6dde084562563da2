/*
 * Scene record implemented in Lua and read from C# through CSharpCallLua: id, place, scene type,
 * main and extra files, and machine.
 */
using XLua;

namespace game.scene {

    [CSharpCallLua]
    public interface ISceneData {
        long id { get; set; }
        int placeId { get; }
        int sceneType { get; }
        string file { get; }
        string extraFile { get; }
        string machine { get; }
    }


}
