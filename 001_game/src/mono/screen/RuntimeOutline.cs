/*
 * Non-abstract PostFx_Outline_Dll that can be added as a component.
 */
namespace game.mono.screen
{
    public sealed class RuntimeOutline : PostFx_Outline_Dll
    {
    }
}
