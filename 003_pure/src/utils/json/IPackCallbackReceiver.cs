/*
 * One parameterless hook, OnBeforePack, with no result.
 */
namespace pure.utils.json
{
    public interface IPackCallbackReceiver
    {
        void OnBeforePack();
    }
}
