/*
 * Base for MonoBehaviour-hosted worker pools; destroying the component marks ThreadSystem as no
 * longer running and then asks the pool to stop its workers.
 */
using UnityEngine;

namespace pure.utils.task
{
    internal abstract class MonoThreadPool : MonoBehaviour
    {
        internal abstract int countTasks { get; }

        internal abstract void AddTask(IThreadTask t);
        internal abstract string GetStatus();
        internal abstract void Work(int cnt);
        protected abstract void Stop();
        protected void OnDestroy()
        {
            ThreadSystem.isRunning = false;
            Stop();
        }
    }
}
