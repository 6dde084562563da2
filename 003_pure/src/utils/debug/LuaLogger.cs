/*
 * Declares an empty internal class with no members.
 */
namespace pure.utils.debug
{
    internal class LuaLogger
    { 
    }
}
