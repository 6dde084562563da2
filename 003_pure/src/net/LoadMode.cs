/*
 * Chooses whether to load from the remote source or from the cache.
 */
namespace pure.net {
    public enum LoadMode {
        LoadRemote,
        LoadCache
    }
}
