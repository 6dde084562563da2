/*
 * Base of every entry step. Execute first waits on BreakStep.Pause for the step's type name, then
 * runs the subclass's Run inside an EntryPrint, so only Run is timed. Subclasses report through
 * error, errmsg, progress and isDone.
 */
using System.Collections;
using game.central;
using pure.assetdb;

namespace game.entry {
// 入口步骤
    public abstract class GameTask : ITreeTask {
        /// <summary>
        /// Set and advanced by GameTask_Parallel, which steps several tasks at once.
        /// </summary>
        internal IEnumerator proc;

        protected static GameEntity entity => AppCenter.entity;
        public int indent { get; set; }
        public float progress { get; protected set; }
        public bool error { get; protected set; }
        public string errmsg { get; protected set; }
        public bool isDone { get; protected set; }

        internal IEnumerator Execute() {
            // 是否阻塞等待断点允许
            IEnumerator proc = BreakStep.Pause(this.GetType().Name);
            while(proc.MoveNext())
                yield return null;

            using(new EntryPrint(this)) {
                proc = Run();
                while(proc.MoveNext())
                    yield return null;
            }
        }

        protected abstract IEnumerator Run();
    }
}
