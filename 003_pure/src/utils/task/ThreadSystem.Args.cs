/*
 * Overloads of Run that take arguments: each wraps the call and its arguments in a closure for the
 * pooled Run.
 */
using System;

namespace pure.utils.task
{
    public static partial class ThreadSystem
    {
        public static void Run<T>(Action<T> action, T arg)
        {
            Run(() => action(arg));
        }

        public static void Run<T1, T2, T3, T4>(Action<T1, T2, T3, T4> action, T1 a1, T2 a2, T3 a3, T4 a4)
        {
            Run(() => action(a1, a2, a3, a4));
        }
    }
}
