/*
 * Action base classes. BehaviorActionOverride seals the generic hooks and forwards each one to an
 * overload typed with the narrower T3/T4, cast with as, so subclasses work with their concrete
 * input and output types directly.
 */
using pure.utils.debug;

namespace pure.behavior
{

    public abstract class BehaviorAction<T1, T2> : BehaviorTree<T1, T2> where T1 : class, IBehaviorInput where T2 : class, IBehaviorOutput
    {


    }

    public abstract class BehaviorActionOverride<T1,T2,T3,T4> : BehaviorTree<T1, T2> where T1 : class, IBehaviorInput where T2 : class, IBehaviorOutput where T3 : class, T1, IBehaviorInput where T4 : class, T2, IBehaviorOutput
    {      
       protected abstract void OnStart(T3 input, T4 output);
       protected override sealed void OnStart(T1 input, T2 output)
       {
           // If input or output is not actually a T3 or T4, as yields null and the typed override
           // receives null.
           this.OnStart(input as T3, output as T4);
       }
       protected abstract BehaviorStatus OnUpdate(T3 input, T4 output);
       protected override sealed BehaviorStatus OnUpdate(T1 input, T2 output)
       {
           return OnUpdate(input as T3, output as T4);
       }

       protected override sealed void OnPause(T1 input, T2 output)
       {
           this.OnPause(input as T3, output as T4);
       }
       /// <summary>
       /// The pause, resume and stop hooks default to no-ops; override only what the action needs.
       /// </summary>
       protected virtual void OnPause(T3 input, T4 output)
       {

       }

       protected override sealed void OnResume(T1 input, T2 output)
       {
           this.OnResume(input as T3, output as T4);
       }
       protected virtual void OnResume(T3 input, T4 output)
       {

       }

       protected override sealed void OnStop(T1 input, T2 output)
       {
           OnStop(input as T3, output as T4);
       }


       protected virtual void OnStop(T3 input, T4 output)
       {

       }


    }
}
