namespace game.mono.screen
{
    /// <summary>
    /// Concrete radial blur usable as a component, for the fire fx that adds one to the camera.
    /// </summary>
    public sealed class RuntimeRadiaBlur : PostFx_RadiaBlur_Dll
    {
    }
}
