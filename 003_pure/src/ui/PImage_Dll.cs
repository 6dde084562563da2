namespace pure.ui
{
    /// <summary>
    /// Base of the plain Image component (mono.dll): a sprite image the other UI parts find as an
    /// IImage.
    /// </summary>
    public abstract class PImage_Dll : ImageCore, IImage
    {
    }
}
