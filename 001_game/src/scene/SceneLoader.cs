using System;
using System.Collections;
using pure.assetdb;
using pure.utils.debug;
using pure.utils.task;
using UnityEngine.SceneManagement;

namespace game.scene
{
    /// <summary>
    /// Loads a scene's file and its optional extra scene (always added beside it), advancing the
    /// entity's "load_scene" progress slot. isDone comes when the scenes are in or the load has
    /// failed (error, errmsg, logged). The forms differ in where the scenes come from.
    /// </summary>
    public abstract class SceneLoader : ICoTask
    {
        public const string SLOT = "load_scene";

        private SceneLoadData.Slot _slot;

        protected SceneEntity entity { get; private set; }
        protected Asset_Scene scene { get; private set; }
        protected Asset_Scene extra { get; private set; }
        protected LoadSceneMode loadMode { get; private set; } = LoadSceneMode.Additive;

        public bool isDone { get; private set; }
        public bool error { get; private set; }
        public string errmsg { get; private set; }
        public float progress { get; private set; }

        public SceneLoader SetEntity(SceneEntity value)
        {
            entity = value;
            return this;
        }

        public SceneLoader SetScene(Asset_Scene value)
        {
            scene = value;
            return this;
        }

        public SceneLoader SetExtra(Asset_Scene value)
        {
            extra = value;
            return this;
        }

        public SceneLoader SetLoadMode(LoadSceneMode value)
        {
            loadMode = value;
            return this;
        }

        /// <summary>
        /// Starts the load; it runs on the coroutine tasks.
        /// </summary>
        public SceneLoader Execute()
        {
            _slot = entity?.loadData.AddSlot(SLOT);
            CoroutineTask.StartCoroutine(run());
            return this;
        }

        private IEnumerator run()
        {
            var proc = Load();
            while (true)
            {
                bool more;
                try
                {
                    more = proc.MoveNext();
                }
                catch (Exception e)
                {
                    Fail(e.Message);
                    more = false;
                }

                if (!more) break;
                yield return null;
            }

            SetProgress(1);
            isDone = true;
        }

        protected abstract IEnumerator Load();

        protected void SetProgress(float value)
        {
            progress = value;
            if (_slot != null) _slot.progress = value;
        }

        protected void Fail(string message)
        {
            error = true;
            errmsg = message;
            GlobalLogger.Error("load scene [" + scene?.file + "] fail: " + message);
        }

        /// <summary>
        /// Loads the scene, then the extra one, by their files, moving the progress from begin to 1.
        /// </summary>
        protected IEnumerator LoadScenes(float begin)
        {
            var share = extra != null ? (1 - begin) / 2 : 1 - begin;
            var proc = load_scene(scene, loadMode, begin, share);
            while (proc.MoveNext()) yield return null;
            if (extra == null) yield break;
            proc = load_scene(extra, LoadSceneMode.Additive, begin + share, share);
            while (proc.MoveNext()) yield return null;
        }

        private IEnumerator load_scene(Asset_Scene asset, LoadSceneMode mode, float begin, float share)
        {
            var op = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(asset.file, mode);
            if (op == null)
            {
                Fail(asset.file + " cannot load");
                yield break;
            }

            while (!op.isDone)
            {
                SetProgress(begin + share * op.progress);
                yield return null;
            }

            SetProgress(begin + share);
        }
    }

    /// <summary>
    /// Loads the scenes straight from their files (the editor's read mode): no bundles.
    /// </summary>
    public class SceneLoader_Editor : SceneLoader
    {
        protected override IEnumerator Load()
        {
            return LoadScenes(0);
        }
    }

    /// <summary>
    /// Loads the bundles the scenes need (the first half of the progress), then the scenes from
    /// them. The bundles stay in use by the scene entity until it is unloaded (RemoveBundles).
    /// </summary>
    public class SceneLoader_Runtime : SceneLoader
    {
        protected override IEnumerator Load()
        {
            var bundles = new BundleCollection();
            scene.FindRelativeBundleData(bundles);
            extra?.FindRelativeBundleData(bundles);
            bundles.Lock();
            if (entity != null) entity.bundles = bundles;

            var loader = bundles.Load();
            while (!loader.isDone)
            {
                SetProgress(loader.progress / 2);
                yield return null;
            }

            if (loader.error)
            {
                Fail(loader.errmsg);
                yield break;
            }

            var proc = LoadScenes(0.5f);
            while (proc.MoveNext()) yield return null;
        }
    }
}
