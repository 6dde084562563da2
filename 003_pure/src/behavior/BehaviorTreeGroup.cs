/*
 * Forwards pause and resume to every child in index order. The enabled flag is not checked here,
 * so disabled children receive them too.
 */
namespace pure.behavior
{
    public abstract class BehaviorTreeGroup<T1, T2> : BehaviorTree<T1, T2>, IBTreeGroup
        where T1 : class, IBehaviorInput
        where T2 : class, IBehaviorOutput
    {
        protected override void OnPause(T1 input, T2 output)
        {
            for (var i = 0; i < numChildren; i++) GetChildAt(i).Pause(input, output);
        }

        protected override void OnResume(T1 input, T2 output)
        {
            for (var i = 0; i < numChildren; i++) GetChildAt(i).Resume(input, output);
        }
    }
}
