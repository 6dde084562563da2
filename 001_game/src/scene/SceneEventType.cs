/*
 * Scene event codes for Lua: Loaded 0, Started 1, Empty 2.
 */
using pure.lua;

namespace game.scene {
    [LuaNameSpace]
    public enum SceneEventType {
        Loaded,
        Started,
        Empty,
    }
}
