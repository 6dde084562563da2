/*
 * Three think-loop policies; the Description attributes hold display text that can be read through
 * reflection.
 */
using System.ComponentModel;

namespace game.ai.personality
{
    public enum ThinkMethod
    {
        [Description("没有树停止")]
        StopIfNoTree,

        [Description("没有树也保持运行")]
        RunningIfNotTree,

        [Description("仅执行一次")]
        Once
    }
}
