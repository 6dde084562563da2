/*
 * Steps all child tasks in the same frame, one MoveNext each per frame, until every one has
 * finished or one reports an error.
 */
using System.Collections;

namespace game.entry {
// 并行步骤
    internal class GameTask_Parallel : GameTask {
        internal GameTask[] tasks;

        protected override IEnumerator Run() {
            foreach(GameTask e in tasks) {
                e.indent = indent + 1;
                e.proc = e.Execute();
            }

            while(true) {
                bool finish = true;
                foreach(GameTask task in tasks) {
                    if(task.proc != null) {
                        if(task.proc.MoveNext())
                            finish = false;
                        else
                            task.proc = null;
                    }
                    // The error check follows each child's step, so the first failure ends the
                    // group at once and leaves the remaining children unfinished.
                    if(task.error) {
                        isDone = true;
                        error = true;
                        errmsg = task.errmsg;
                        yield break;
                    }
                }

                // An empty task array finishes on the first pass.
                if(finish)
                    break;

                yield return null;
            }

            isDone = true;
        }
    }
}
