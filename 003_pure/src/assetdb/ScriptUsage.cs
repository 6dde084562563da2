using System;

namespace pure.assetdb
{
    /// <summary>
    /// Where a scripted node (tree node, machine action or condition) is used: on which side it
    /// runs and which editors and trees list it. NIL is none, All every use.
    /// </summary>
    [Flags]
    public enum ScriptUsage
    {
        NIL = 0,
        Client = 1 << 0,
        Server = 1 << 1,
        Both = Client | Server,
        editor = 1 << 2,
        EditorAndMobile = 1 << 3,
        Game = 1 << 4,
        GameDefined = 1 << 5,
        PluginExecute = 1 << 6,
        ActionNode = 1 << 7,
        ControlNode = 1 << 8,
        Premise = 1 << 9,
        Behavior = 1 << 10,
        BehaviorTree = 1 << 11,
        Graph = 1 << 12,
        DataTree = 1 << 13,
        Fire = 1 << 14,
        FireFx = 1 << 15,
        FxBullet = 1 << 16,
        BULLET = 1 << 17,
        BulletAction = 1 << 18,
        Skill = 1 << 19,
        Story = 1 << 20,
        Scene = 1 << 21,
        AI = 1 << 22,
        Animation = 1 << 23,
        Gui = 1 << 24,
        Launcher = 1 << 25,
        OfPause = 1 << 26,
        Serialize = 1 << 27,
        ScriptableObject = 1 << 28,
        Any = 1 << 29,
        All = ~0,
    }
}
