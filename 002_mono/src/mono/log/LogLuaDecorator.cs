/*
 * Sealed subclass of LogLuaDecorator_Dll that adds no members of its own.
 */
using game.ui;

namespace mono.log
{
    public sealed class LogLuaDecorator : LogLuaDecorator_Dll
    {
        
    }
}
