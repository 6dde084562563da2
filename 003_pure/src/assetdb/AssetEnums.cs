using System;

namespace pure.assetdb
{
    /// <summary>
    /// Where an asset's file lives: shipped in the package's streaming assets (Local), or in the
    /// persistent cache (Persist), or still on the resource site (Remote).
    /// Written into bundle.ver as its int value.
    /// </summary>
    public enum AssetStorge
    {
        Local,
        Persist,
        Remote,
    }

    /// <summary>
    /// How long a loaded asset stays: a release frees the assets whose life is at or below it.
    /// </summary>
    public enum AssetLife
    {
        SceneLife,
        Application,
    }

    /// <summary>
    /// Where the catalogue and the assets are read from.
    /// </summary>
    public enum AssetReadMode
    {
        AssetDataBase,
        AssetBundle,
        Editor,
        Local_Web,
        WebHttp,
    }

    public enum IconType : byte
    {
        Image,
        Movie,
        SpriteCollection,
    }

    [Flags]
    public enum EntryLogPolicy
    {
        StepByStep = 0x1,
        PRINT = 0x2,
        FULLINFO = 0x4,
        LOGGER = 0x8,
        FILE = 0x10,
        MEMORY = 0x20,
    }

    [Flags]
    public enum AssetLogPolicy
    {
        OutputLog = 0x1,
        OutputFile = 0x2,
    }

    /// <summary>
    /// The registries a BindRunner runs; a runner runs every step that shares a bit with it.
    /// </summary>
    [Flags]
    public enum BindMethod
    {
        StateMachine = 0x1,
        BehaveTree = 0x2,
        KeyValue = 0x4,
        XLua = 0x8,
        lua_only = XLua,
    }

    public enum AssetLoadMethod
    {
        Async,
        Direct,
        Editor,
    }

    /// <summary>
    /// Which parts were found changed by the version check; reported to script as an int.
    /// </summary>
    [Flags]
    public enum DirtyAsset
    {
        kAssetDB = 0x1,
        kHotfix = 0x2,
    }
}
