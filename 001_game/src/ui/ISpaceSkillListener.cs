/*
 * Marked CSharpCallLua, so Lua implements it and C# calls onComplete.
 */
using XLua;

namespace game.ui
{
    [CSharpCallLua]
    public interface ISpaceSkillListener
    {
        void onComplete();
    }
}
