/*
 * A struct exposed to Lua that packs a fight outcome as bit flags in code, together with a stun
 * speed that defaults to 1.
 */
using pure.lua;
using XLua;

namespace game.ai.machine.vo
{
    [LuaCallCSharp]
    [GCOptimize]
    [LuaNameSpace]
    public struct FightResult
    {
        public int code;
        public float stunSpeed;

        public FightResult(int c, float speed = 1f)
        {
            code = c;
            stunSpeed = speed;
        }

        /// <summary>
        /// The flag bits are 1 for target dead, 2 for host dead, 4 for dodge, 8 for double hit and
        /// 16 for critical. For example, code 17 means the target died from a critical hit.
        /// </summary>
        [BlackList]
        public bool isTargetDead => (code & 1) != 0;

        [BlackList]
        public bool isHostDead => (code & 2) != 0;

        [BlackList]
        public bool isDodge => (code & 4) != 0;

        [BlackList]
        public bool isDoubleHit => (code & 8) != 0;

        [BlackList]
        public bool isCritical => (code & 16) != 0;

        [BlackList]
        public override string ToString()
        {
            return $"FR(code:{code},stun:{stunSpeed})";
        }
    }
}
