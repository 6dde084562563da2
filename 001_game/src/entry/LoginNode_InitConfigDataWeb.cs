/*
 * Loads the ConfigureData_Dll named by the entity's arguments and initialises it on the main
 * thread. It then loads two zipped proto files, an unversioned one and one named after the
 * config's proto version, and unzips them into protoVer before protoVer.Init runs. Each missing or
 * failed proto file is logged and the task yields forever, holding back the steps after it.
 */
using System;
using System.Collections;
using pure.assetdb;
using pure.database;
using pure.net;
using pure.refactor.serialize;
using UnityEngine;

namespace game.entry {
    internal class LoginNode_InitConfigDataWeb : GameTask {
        // 预加载之类的外部文件
        protected override IEnumerator Run() {
            string file = entity.args.configData;
            
            // 加载cgf表格
            IAssetTask<ScriptableObject> loader = AssetUtils.Load<ScriptableObject>(file);
            while(!loader.isDone)
                yield return null;
            UnityEngine.ScriptableObject asset = loader.asset;
            ConfigureData_Dll cfg = asset as ConfigureData_Dll;

            if(cfg == null) {
                // A missing or mistyped asset throws out of the coroutine instead of stalling.
                throw new Exception("ConfigData lost, file: " + file);
            }
            cfg.Init();
            Debug.Log("after config init");

            // 获取当前大版本的配置
            String protoFile = "config/proto_unversion.bytes";
            Asset_Buffer buf = AssetDB.instance.SelectOne<Asset_Buffer>(AssetType.Buffer, protoFile);
            if(buf == null) {
                Debug.LogError("proto file: " + protoFile + " lost");
                while(true)
                    yield return null;
            }

            // The buffer entry only locates the file; its bytes are fetched through the asset
            // loader and awaited before unzipping.
            Req_Bytes req = Req_Bytes.From(buf);
            req = AssetDB.loader.Load(req, true);
            while(!req.isDone)
                yield return null;

            if(req.error) {
                Debug.LogError("proto file: " + protoFile + " load fail");
                while(true)
                    yield return null;
            }

            cfg.protoVer.webNoneVersion = ByteArrayTools.UnZip(req.asset);
            Debug.Log("after webNoneVersion init");

            // 获取热更版本的配置
            protoFile = $"config/proto_ver_{cfg.protoVer.version}.bytes";
            buf = AssetDB.instance.SelectOne<Asset_Buffer>(AssetType.Buffer, protoFile);
            if(buf == null) {
                Debug.LogError("proto file: " + protoFile + " lost");
                while(true)
                    yield return null;
            }

            req = Req_Bytes.From(buf);
            req = AssetDB.loader.Load(req, true);
            while(!req.isDone)
                yield return null;

            if(req.error) {
                Debug.LogError("proto file: " + protoFile + " load fail");
                while(true)
                    yield return null;
            }

            cfg.protoVer.webCurrentVersion = ByteArrayTools.UnZip(req.asset);
            Debug.Log("after webCurrentVersion init");
            
            // Runs only after both unzipped proto buffers have been assigned.
            cfg.protoVer.Init();
            Debug.Log("after cfg.protoVer.Init() init");
        }
    }
}
