/*
 * Selects whether an app download is handled through Unity or handled natively.
 */
namespace pure.native {
    public enum AppDownloadPolicy {
        Unity,
        Native
    }
}
