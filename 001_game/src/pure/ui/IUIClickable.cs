using pure.utils.events;

namespace pure.ui
{
    /// <summary>
    /// A clickable that tells, with its name, a value of type T about each click.
    /// </summary>
    public interface IUIClickable<out T> : IEventDispatcher<string, T>, ILuaEvent
    {
    }
}
