using UnityEngine.UI;

namespace pure.ui
{
    /// <summary>
    /// The base of the code's own sprite graphics: an image whose mesh they build themselves from
    /// its active sprite and drawing rect.
    /// </summary>
    public abstract class ImageCore : Image
    {
    }
}
