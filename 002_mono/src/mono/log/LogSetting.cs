/*
 * Sealed subclass of LogSetting_Dll that adds no members of its own.
 */
using game.ui;


namespace mono.log
{
    public sealed class LogSetting : LogSetting_Dll
    {
        
    }
}
