/*
 * Describes an item with a mutable int priority. SameTo matches it against another item, and
 * UpdateBy copies values over from a source item.
 */
namespace pure.database.priority {
    public interface IPrioritySetable {
        int priority { get; set; }
        bool SameTo(IPrioritySetable item);
        void UpdateBy(IPrioritySetable source);
    }
}
