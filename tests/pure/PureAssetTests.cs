using pure.assetdb;
using pure.utils.fileTools;
using pure.utils.task;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace tests.pure
{
    [Collection("pure")]
    public class PureAssetTests
    {
        // job 5: an asset is read by its address out of its bundle; unused, it is unloaded
        [Fact]
        public void AssetUtils_ReadsPrefabFromItsBundleAndUnloadsIt()
        {
            var panel = new GameObject("panel");
            Player.AddAssetBundle(FileTools.streamAssetAssetsPath + "/ui.ab", panel);
            var db = new AssetDB();
            var bundle = new Asset_Bundle { file = "ui.ab", storge = AssetStorge.Local };
            var prefab = new Asset_Prefab { file = "ui/panel.prefab", bundleName = "ui.ab" };
            db.Add(AssetType.Bundle, bundle);
            db.Add(AssetType.Prefab, prefab);
            var old = AssetDB.instance;
            AssetDB.SetInstance(db);
            try
            {
                var task = AssetUtils.Read<GameObject>("ui/panel.prefab");
                for (var i = 0; i < 10 && !task.isDone; i++) CoroutineTask.Update();
                Assert.True(task.isDone);
                Assert.False(task.error);
                Assert.Same(panel, task.asset);
                Assert.True(prefab.available);

                prefab.Use();
                prefab.UnloadIfNotUsed();
                Assert.True(prefab.available);
                prefab.Release();
                AssetDB.UnloadUnusedAssets();
                Assert.False(prefab.available);

                Assert.ThrowsAny<System.Exception>(() => AssetUtils.Read<GameObject>("ui/none.prefab"));
            }
            finally
            {
                AssetDB.SetInstance(old);
            }
        }
    }
}
