/*
 * Pairs a mode with a value; NAME gives a fixed string key for it.
 */
using XLua;

namespace game.ai.machine.vo
{
    [GCOptimize, LuaCallCSharp]
    public struct SkillCeoffModifier
    {
        public const string NAME       = "skillCeoffModifier";
        public        int    mode;
        public        float  value;
    }
}
