/*
 * Output of a personality evaluation, holding the task the NPC should take next. Nodes write
 * nextTask, and Reset clears it for reuse.
 */
using game.ai.personality.task;
using pure.behavior;
using System;

namespace game.ai.personality.core
{
    public class PersonalityOutput : IBehaviorOutput, IDisposable
    {
        public NpcTask nextTask;
        private bool _disposed;
        public void Reset()
        {
            nextTask = null;
        }

        void do_dispose()
        {
            if (_disposed)
                return;
            // Repeated disposal, direct or through the finalizer, sets the flag only once.
            _disposed = true;
        }
        ~PersonalityOutput()
        {
            do_dispose();
        }
        public void Dispose()
        {
            do_dispose();
            GC.SuppressFinalize(this);
        }
    }
}
