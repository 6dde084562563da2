/*
 * Declares a sealed subclass of SpeedHackDetector_Dll that adds no members.
 */
namespace main
{
    public sealed class SpeedHackDetector : pure.anticheat.SpeedHackDetector_Dll
    {
    }
}
