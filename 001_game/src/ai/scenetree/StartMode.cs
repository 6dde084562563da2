/*
 * What to do on start: nothing, return to the birthplace, or resume the earlier behaviour.
 */
using System.ComponentModel;

namespace game.ai.scenetree
{
    public enum StartMode
    {
        [Description("无")]
        Nohting,

        [Description("返回出生点")]
        BackBirthplace, 

        [Description("继续原行为")]
        Resume, 
    }
}
