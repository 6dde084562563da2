/*
 * Gives value field contracts for a single value or for a keyed value. The three-argument form has
 * only a setter and no getter.
 */
namespace pure.ui {
    public interface IValueField<T> {
        void SetValue(T val);
        T GetValue();
    }

    public interface IValueField<in T1, T2> {
        void SetValue(T1 key, T2 val);
        T2 GetValue(T1 key);
    }

    public interface IValueField<in T1, in T2, in T3> {
        void SetValue(T1 key, T2 val, T3 va2);
    }
}
