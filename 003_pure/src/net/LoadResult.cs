/*
 * Gives the outcome of a load, which is either OK or Error.
 */
namespace pure.net {
    public enum LoadResult {
        OK,
        Error
    }
}
