/*
 * Sends the prelogin request to the native side and waits for its reply, which is stored in
 * sdkInfo for AppAot_LoadConfig. A null reply is logged and the coroutine never ends.
 */
using System.Collections;
using pure.native;
using pure.utils.json;
using UnityEngine;

namespace pure.assetdb
{
    //与原生交互的一步 获取账号 获取服务器地点设置
    internal class AppAot_Sdk : AppAotTask
    {
        internal override IEnumerator Start()
        {
            var form = new NativeForm_Prelogin();
            NativeManager.Send(form);
            while (!form.isDone)
                yield return null;

            var info = form.response;
            if (info == null)
            {
                Debug.LogError("get sdk info fail");
                while (true) yield return null;
            }

            entity.sdkInfo = info;
        }
    }
}
