/*
 * Is implemented by items that report a float weight, which is used for random selection.
 */
namespace pure.database {
    public interface IRandomElement {
        float GetWeight();
    }
}
