/*
 * One parameterless method, Resave, that returns nothing.
 */
namespace pure.utils.json
{
    public interface IResavble
    {
        void Resave();
    }
}
