/*
 * Enums for scene machines: player control mode, scene-start content flags, the machine config
 * kind exposed to Lua, and teleport activation mode and type.
 */
using pure.lua;
using System;

namespace game.mono.mono {

    public enum PlayerAutoMode {
        [System.ComponentModel.Description("手动")]
        Manual = 0,
        [System.ComponentModel.Description("自动")]
        Automatic = 1,
        [System.ComponentModel.Description("跟随")]
        FollowTeam,
    }

    /// <summary>
    /// Flag bits naming parts of scene start-up that combine into one mask; for example AwakeMono |
    /// Npc = 9.
    /// </summary>
    [Flags]
    public enum SceneStartContent {      
        AwakeMono = 1 << 0,      
        Pooling = 1 << 1,        
        Layer = 1 << 2,
        Npc = 1 << 3,
        Action = 1 << 4,
    }

    [LuaNameSpace]
    public enum MachineConfigType {
        Scene = 0,
        Host = 1,
        Player = 2,
        HostClient = 3,
        PlayerClient = 4,
        Robot = 5,
    }

    public enum TeleportActiveMode {
        [System.ComponentModel.Description("开启条件")]
        ByCondition = 0,
        [System.ComponentModel.Description("设置")]
        ByValue = 1,
    }

    public enum TeleportType {
        [System.ComponentModel.Description("入口")]
        Entrance = 0,
        [System.ComponentModel.Description("出口")]
        Teleport = 1,
    }
}
