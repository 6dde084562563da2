namespace pure.ui
{
    /// <summary>
    /// A widget whose value the user changes; it reports changes through its event dispatcher.
    /// </summary>
    public interface IUIChangable : ILuaEvent
    {
    }

    /// <summary>
    /// A widget whose value of type T the user changes.
    /// </summary>
    public interface IUIChangable<T> : ILuaEvent
    {
    }
}
