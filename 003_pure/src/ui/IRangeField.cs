/*
 * Sets and reads a pair of minimum and maximum values of any type.
 */
namespace pure.ui {
    public interface IRangeField<T> {
        void SetRange(T min, T max);
        void GetRange(out T min, out T max);
    }
}
