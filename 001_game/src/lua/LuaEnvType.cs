namespace game.lua
{
    /// <summary>
    /// Names of the Lua modules the C# bridges bind to.
    /// </summary>
    public static class LuaEnvType
    {
        public const string BridgeBuff = "BridgeCallBuff";
    }
}
