using pure.ui;
using pure.utils.events;

namespace game.ui
{
    /// <summary>
    /// A UI element that tells, with its name, when what it plays has completed.
    /// </summary>
    public interface IUIComplete : IEventDispatcher<string>, ILuaEvent
    {
    }
}
