/*
 * Two UI platform kinds; Mobile is listed first, so it is the default value, zero.
 */
namespace main
{
    public enum UiPlatformKind
    {
        Mobile,
        Desktop
    }
}
