/*
 * Tests of asset loading through AssetDB. Each test builds its own catalogue and registers bundle
 * files with Player so that opening one yields the given objects. It then swaps the catalogue in
 * as AssetDB.instance for the test body and puts the previous one back afterwards. Loads are tasks
 * driven by calling CoroutineTask.Update, and Player.RunFrame where needed, a bounded number of
 * times. The tests cover reading a prefab by address, use-counted unloading, reloading after a
 * scene-life free, sprite address lookup, a missing bundle file, and tree data read from the
 * persistent cache.
 */
using pure.assetdb;
using pure.cpp;
using pure.database.tree;
using HashCode = pure.utils.mathTools.HashCode;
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
        /// Adds to db a local bundle `file` that the player opens with the objects given.
        internal static Asset_Bundle AddBundle(AssetDB db, string file, params Object[] objects)
        {
            // Player is given the full path under the streaming assets folder, while the catalogue
            // entry keeps only the relative file name with Local storage, so both must use the
            // same file.
            Player.AddAssetBundle(FileTools.streamAssetAssetsPath + "/" + file, objects);
            var bundle = new Asset_Bundle { file = file, storge = AssetStorge.Local };
            db.Add(AssetType.Bundle, bundle);
            return bundle;
        }

        /// Runs body with db as the program's catalogue, and puts the old one back after.
        internal static void WithCatalogue(AssetDB db, System.Action body)
        {
            // The old catalogue is saved before the swap so the finally block restores it even
            // when an assertion inside body throws.
            var old = AssetDB.instance;
            AssetDB.SetInstance(db);
            try
            {
                body();
            }
            finally
            {
                AssetDB.SetInstance(old);
            }
        }

        // An asset is read by its address out of its bundle; unused, it is unloaded
        [Fact]
        public void AssetUtils_ReadsPrefabFromItsBundleAndUnloadsIt()
        {
            var panel = new GameObject("panel");
            var db = new AssetDB();
            AddBundle(db, "ui.ab", panel);
            var prefab = new Asset_Prefab { file = "ui/panel.prefab", bundleName = "ui.ab" };
            db.Add(AssetType.Prefab, prefab);
            WithCatalogue(db, () =>
            {
                var task = AssetUtils.Read<GameObject>("ui/panel.prefab");
                // The loop is capped at ten updates, so a load that never finishes fails the
                // isDone assertion instead of looping forever.
                for (var i = 0; i < 10 && !task.isDone; i++) CoroutineTask.Update();
                Assert.True(task.isDone);
                Assert.False(task.error);
                Assert.Equal(panel.name, task.asset.name);
                Assert.True(prefab.available);

                // While the prefab is in use, UnloadIfNotUsed keeps it; after Release it is still
                // available until UnloadUnusedAssets actually unloads it.
                prefab.Use();
                prefab.UnloadIfNotUsed();
                Assert.True(prefab.available);
                prefab.Release();
                AssetDB.UnloadUnusedAssets();
                Assert.False(prefab.available);

                // An address missing from the catalogue throws at the call itself rather than
                // returning a task with error set.
                Assert.ThrowsAny<System.Exception>(() => AssetUtils.Read<GameObject>("ui/none.prefab"));
            });
        }

        // An asset freed on a scene switch, its bundle unloaded, reads again as a live object
        [Fact]
        public void AssetUtils_ReadsPrefabAgainAfterItsBundleWasUnloaded()
        {
            var db = new AssetDB();
            var bundle = AddBundle(db, "hud.ab", new GameObject("hud"));
            db.Add(AssetType.Prefab, new Asset_Prefab { file = "ui/hud.prefab", bundleName = "hud.ab" });
            WithCatalogue(db, () =>
            {
                // There are two rounds so that the second read must load again the bundle that
                // FreeMemory with SceneLife unloaded at the end of the first.
                for (var n = 0; n < 2; n++)
                {
                    var task = AssetUtils.Read<GameObject>("ui/hud.prefab");
                    for (var i = 0; i < 10 && !task.isDone; i++) CoroutineTask.Update();
                    Assert.False(task.error);
                    Assert.Equal("hud", task.asset.name);
                    AssetDB.FreeMemory(AssetLife.SceneLife);
                    Assert.False(bundle.available);
                }
            });
        }

        // A sprite's address gives the sprite's guid, looked up in the sprite sheet
        [Fact]
        public void AssetUtils_AddressToGuidOfSprite()
        {
            var db = new AssetDB();
            db.Add(AssetType.Sprite, new Asset_Sprite { file = "ui/star.png", guid = new HashCode(1, 2, 3, 4) });
            // The address "star" finds the sprite filed as ui/star.png, so the lookup matches
            // without folder or extension.
            WithCatalogue(db, () => Assert.Equal(new HashCode(1, 2, 3, 4), AssetUtils.AddressToGUID<Sprite>("star")));
        }

        // A local bundle whose file is missing reports an error to its listeners, not a load
        [Fact]
        public void AssetBundle_MissingFileReportsError()
        {
            var hot = AssetUtils.isHotloadSupported;
            // isHotloadSupported is global, so it is saved here and restored in finally while the
            // test runs with it off.
            AssetUtils.isHotloadSupported = false;
            try
            {
                var bundle = new Asset_Bundle { file = "lost.ab", storge = AssetStorge.Local };
                var results = new System.Collections.Generic.List<global::pure.net.LoadResult>();
                bundle.Read();
                // The listener is added before Load, so the result of this load is recorded.
                bundle.AddListener((b, r) => results.Add(r));
                bundle.Load(true);
                // The loop runs up to 100 frames of 0.1 s with coroutine updates and stops at the
                // first result; if none arrives, results[0] throws.
                for (var i = 0; i < 100 && results.Count == 0; i++) { Player.RunFrame(0.1f); CoroutineTask.Update(); }
                Assert.Equal(global::pure.net.LoadResult.Error, results[0]);
                Assert.False(bundle.available);
            }
            finally
            {
                AssetUtils.isHotloadSupported = hot;
            }
        }

        // A tree data asset is read from the cache and its trees found by name
        [Fact]
        public void TreeFileUtils_FindsTreeOfDataAsset()
        {
            PureTreeTests.Register();
            var tree = PureTreeTests.TreeBytes(true);
            var packed = CppZipper.Zip(tree, 6);
            var main = new Asset_Tree { file = "tree/ai.bytes", storge = AssetStorge.Persist, hashCode = new HashCode(5, 6, 7, 8) };
            var pair = new Asset_Tree { file = "tree/ai_packed.bytes", storge = AssetStorge.Persist, hashCode = new HashCode(1, 1, 1, 1) };
            // The main file is a zipped package naming "boss" with the packed and raw tree
            // lengths, and the pair file holds the zipped tree itself. Both are written under the
            // persistent cache as file name, dot, hash code.
            FileTools.WriteFile($"{FileTools.persistentCachePath}/{main.file}.{main.hashCode}",
                CppZipper.Zip(PureTreeTests.Package("boss", packed.Length, tree.Length).ToBuffer(), 6));
            FileTools.WriteFile($"{FileTools.persistentCachePath}/{pair.file}.{pair.hashCode}", packed);
            var db = new AssetDB();
            db.Add(AssetType.Tree, main);
            db.Add(AssetType.Tree, pair);
            // The read mode and the catalogue are both global, so both are saved here and put back
            // in finally.
            var old = AssetDB.instance;
            var mode = AssetDB.readMode;
            AssetDB.SetInstance(db);
            AssetDB.readMode = AssetReadMode.AssetBundle;
            try
            {
                main.Read();
                Assert.False(main.error);
                // The tree packaged as "boss" is found as ai/boss.tree and runs to Success, while
                // an unknown name is refused.
                Assert.True(TreeFileUtils.TryGet("ai/boss.tree", out PureTreeTests.Root root));
                Assert.Equal(global::pure.behavior.BehaviorStatus.Success, PureTreeTests.Run(root, new PureTreeTests.Out()));
                Assert.False(TreeFileUtils.TryGet("other", out TreeCore _));
            }
            finally
            {
                AssetDB.readMode = mode;
                AssetDB.SetInstance(old);
            }
        }
    }
}
