/*
 * Loads the ConfigureData_Dll named by the entity's arguments. It runs the config Init and then
 * the proto version Init through ThreadSystem.Run and waits for the job to mark the task done.
 */
using System;
using System.Collections;
using pure.assetdb;
using pure.database;
using pure.utils.task;

namespace game.entry {
// 游戏登录入口 初始化配置文件
    internal class LoginNode_InitConfigDataApp : GameTask {
        protected override IEnumerator Run() {
            String file = entity.args.configData;
            IAssetTask<UnityEngine.ScriptableObject> loader = AssetUtils.Load<UnityEngine.ScriptableObject>(file);
            while(!loader.isDone)
                yield return null;
            ConfigureData_Dll cgf = loader.asset as ConfigureData_Dll;
            if(cgf == null) {
                // A missing or mistyped asset throws out of the coroutine; if an Init throws
                // inside the job, the job does not set isDone.
                throw new Exception("ConfigData lost, file: " + file);
            }

            ThreadSystem.Run(() => {
                cgf.Init();
                cgf.protoVer.Init();
                this.isDone = true;
            });

            while(!this.isDone)
                yield return null;
        }
    }
}
