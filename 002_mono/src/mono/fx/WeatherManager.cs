/*
 * Sealed subclass of WeatherManager_Dll that adds no members of its own.
 */
using game.mono.fx;

namespace mono.fx
{
    public sealed class WeatherManager : WeatherManager_Dll
    {
        
    }
}
