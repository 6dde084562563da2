/*
 * Runs the pre-entry steps as one sequence: logo display, wrap binding and screen setup run side
 * by side, and the logo is hidden only after all three finish.
 */
using System.Collections;

namespace game.entry {
    // 入口前置步骤
    internal class BeginTask_InitSystem : GameTask {
        protected override IEnumerator Run() {
            // The sequence sits one indent deeper and sets each child one deeper still, which the
            // entry log uses to show nesting.
            GameTask_Sequence sq = new GameTask_Sequence() {
                indent = indent + 1,
                tasks = new GameTask[] {
                    new GameTask_Parallel() {
                        tasks = new GameTask[] {
                            new BeginTask_ShowLogo(),
                            new BeginTask_BindWrap(),
                            new BeginTask_InitScreen()
                        }
                    },
                    new BeginTask_HideLogo()
                }
            };
            IEnumerator proc = sq.Execute();
            while(proc.MoveNext())
                yield return null;
            // A failure in any child stops the sequence, and its flag and message are copied up to
            // this task.
            if(sq.error) {
                error = true;
                errmsg = sq.errmsg;
            }
        }
    }
}
