/*
 * Gives the pooling or non-pooling thread policy that is passed to
 * IRemoteFileLoader.SetThreadPolicy.
 */
namespace pure.net {
    public enum LoadThreadPolicy {
        Pooling,
        NonePooling,
    }
}
