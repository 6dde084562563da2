using XLua;

namespace game.ai.machine.vo
{
    /// <summary>
    /// Skill data implemented in Lua and called from C#. The CSharpCallLua attribute lets xLua
    /// generate the bridge.
    /// </summary>
    [CSharpCallLua]
    public interface IAttackSource
    {
        long   uuid        { get; }          // 技能 uuid
        object fxlist      { get; }          // attackfx VO 信息表
        float  minRange    { get; }          // 最小攻击范围
        float  maxRange    { get; }          // 最大攻击范围
        float  animSpeed   { get; }          // 动画因子(用于固连大师技)
        /// <summary>
        /// Multiplies the skill's range. For example, maxRange 5 with fireRangeMul 1.2 gives an
        /// effective range of 6.
        /// </summary>
        float  fireRangeMul{ get; }          // 技能射程系数(琴心三叠)
        int    locateMode  { get; }          // 朝向定位性质: 1 自动吸附 2 半手动吸附 3 手动定位  
        string locatePrefab { get; }         // 特殊定位特效
        long   skillId     { get; }          // 技能 uuid 对应的技能 id
        int    typeSkillId { get; }          // 技能 uuid 对应的技能 类型id
        /// <summary>
        /// Selects the fire pipeline: 0 means the client plays the skill directly, 1 uses the older
        /// combo fx logic.
        /// </summary>
        int    fireMode    { get; }          // 射击方式: 0 客户端直接表现(新格式) 1 传统格式(基于AICache的ComboFxLogic逻辑)
        /// <summary>
        /// Read only for skills used without a time limit, as described by IOAttackMode.
        /// </summary>
        float  cd          { get; }          // 攻击动作的 CD , 只有无时忽略时此数据才有效
        float  getBuffProperty(int type);    // 获得Buff属性  
        /// <summary>
        /// Returns the effect this skill has on the other skill, used to decide whether this skill
        /// can interrupt it.
        /// </summary>
        int    canBreak(IAttackSource other);// 判断是否能打断另一个技能 (获得当前技能对另一个技能的影响)
        void   setStyle(int type, string style);// 自定义样式
    }
}
