/*
 * Tags which kind of value a union entry holds: an int, a float, a string, a bool or a vector.
 */
namespace pure.database.kv {
    public enum UnionType {
        Int,
        Float,
        String,
        Bool,
        Vector
    }
}
