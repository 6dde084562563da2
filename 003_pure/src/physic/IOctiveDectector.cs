/*
 * Checks bounds objects. T is contravariant, so a detector written for a base type also accepts
 * derived types.
 */
namespace pure.physic {
    public interface IOctiveDectector<in T> where T:IBoundsVo {
        bool Check(T obj);
    }
}
