/*
 * Chooses the key type of an index, which is either an int or a string.
 */
namespace pure.refactor {
    public enum IndexType {
        Int,
        String
    }
}
