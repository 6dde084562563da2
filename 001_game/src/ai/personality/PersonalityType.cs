/*
 * Holds the string keys for personality tree nodes. The first five are named for tree structure
 * (root, sequence, parallel, selector, random), the Iter keys name message-driven steps, and the
 * rest name single behaviours and states. As const strings on a static class, they are compiled
 * into callers and carry no state.
 */
namespace game.ai.personality
{
    public static class PersonalityType
    {
        public const string Root                 = "person:root";
        public const string Sequence             = "person:seq";
        public const string Parallel             = "pseron:pal";
        public const string Selector             = "person:selector";
        public const string Random               = "person:random";
        /// <summary>
        /// The four Iter keys each have their own "person:iter" text, one for each kind of message
        /// or sight input.
        /// </summary>
        public const string IterAttackMessage    = "person:iterAttackMessage"; // 范围攻击消息
        public const string IterAlarmMessage     = "person:iterAlarmMessage";  // 报警消息
        public const string IterHelpMessage      = "person:iterHelpMessage";   // 求救消息
        public const string IterTargetInSight    = "person:iterTargetInSight"; // 闲逛时依据视野消息 
        /// <summary>
        /// The keys from Attack down name single behaviours or states; each is "person:" followed
        /// by a camelCase name.
        /// </summary>
        public const string Attack               = "person:attack";            // 主动攻击
        public const string Flee                 = "person:flee";              // 逃跑过程
        public const string CallPolice           = "person:callPolice";        // 报警过程
        public const string Investigate          = "person:investigate";       // 调查过程
        public const string GoHelp               = "person:goHelp";            // 救支援
        public const string CallHelp             = "person:callHelp";          // 呼叫支援
        public const string OnHit                = "person:onHit";             // 受击过程
        public const string OnMode               = "person:onMode";            // 决策
        public const string Property             = "person:property";          // 属性状态
    }
}
