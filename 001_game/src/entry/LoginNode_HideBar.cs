/*
 * Destroys the login panel asset and clears it, after which GetLuaBar hands out only do-nothing
 * bars.
 */
using System.Collections;

namespace game.entry {
// 游戏登录入口 隐藏登录界面
    internal class LoginNode_HideBar : GameLoginTask {
        protected override IEnumerator Run() {
            if(main.asset != null) {
                main.asset.Destroy();
                main.asset = null;
            }

            yield break;
        }
    }
}
