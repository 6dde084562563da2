/*
 * Starts a first-time login (reload false) one indent deeper and steps it once per frame until it
 * ends.
 */
using System.Collections;

namespace game.entry {
// 游戏登录入口
    internal class BeginTask_Login : GameTask {
        protected override IEnumerator Run() {
            GameLogin login = new GameLogin() {indent = indent + 1, reload = false};
            IEnumerator proc = login.Start();
            while(proc.MoveNext())
                yield return null;
        }
    }
}
