/*
 * Describes a component that reports whether its pack has an error, returning the message through
 * str.
 */
namespace pure.scene {
    public interface ICheckableComponent {
        bool PackHasError(out string str);
    }
}
