/*
 * Runs the child tasks one after another, each one indent deeper, and stops at the first failing
 * child, copying its error and message.
 */
using System.Collections;

namespace game.entry {
// 串行步骤
    internal class GameTask_Sequence : GameTask {
        internal GameTask[] tasks;

        protected override IEnumerator Run() {
            foreach(GameTask t in tasks) {
                t.indent = indent + 1;
                IEnumerator proc = t.Execute();
                while(proc.MoveNext())
                    yield return null;
                if(t.error) {
                    error = true;
                    errmsg = t.errmsg;
                    break;
                }
            }
        }
    }
}
