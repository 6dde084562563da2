/*
 * Three login progress panels sit behind ILoginBar. LoginBar_None ignores every call, and
 * LoginBar_Simple shows a child panel and feeds it a bar value. LoginBar_XLua shows a child panel
 * and forwards each call to a Lua object along with a download speed. The setters return the bar
 * so calls can chain, and Dispose hides the panel unless SetKeep(true) was called.
 */
using System;
using game.mediator;
using game.ui;
using pure.assetdb;
using pure.net;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine;

namespace game.entry {
    internal class LoginBar_None : ILoginBar {
        void IDisposable.Dispose() {
        }

        ILoginBar ILoginBar.SetKeep(bool val) {
            return this;
        }

        public ILoginBar SetVersion(VersionData v) {
            return this;
        }

        public ILoginBar SetPhase(int v) {
            return this;
        }

        void ILoginBar.ShowError(string err) {
        }

        void ILoginBar.ShowErrorCode(int code) {
        }

        void ILoginBar.SetProgress(float loaded, float total) {
        }
    }

    /// <summary>
    /// 简易UI
    /// 咱不会lua的时候的面板
    /// </summary>
    internal class LoginBar_Simple : UIRendererBase, ILoginBar {
        private Transform _root;
        protected override Transform renderRoot => _root;
        /// <summary>
        /// When true, Dispose leaves the panel active.
        /// </summary>
        private bool _keep;

        /// <summary>
        /// Returns null when the object is missing or has no child at path; otherwise it activates
        /// or deactivates that child and returns it.
        /// </summary>
        private static GameObject set_enable(GameObject go, string path, bool enabled) {
            if(!go)
                return null;

            Transform child = go.transform.Find(path);
            if(!child)
                return null;

            go = child.gameObject;
            GameObjectUtils.SetActive(go, enabled);
            return go;
        }

        internal LoginBar_Simple(GameObject inst, string path) {
            // An empty path or a missing child leaves _root null, so nothing is hidden on dispose.
            GameObject go = string.IsNullOrEmpty(path) ? null : set_enable(inst, path, true);
            if(go && go != null)
                _root = go.transform;
        }

        void IDisposable.Dispose() {
            if(_root && !_keep) {
                GameObjectUtils.SetActive(_root.gameObject, false);
                _root = null;
            }
        }

        ILoginBar ILoginBar.SetKeep(bool val) {
            _keep = val;
            return this;
        }

        public ILoginBar SetVersion(VersionData v) {
            return this;
        }

        public ILoginBar SetPhase(int v) {
            return this;
        }

        void ILoginBar.SetProgress(float loaded, float total) {
            // Feeds the ratio to the renderer's bar value: 2.5 of 5 gives 0.5. A total of 0 gives
            // an infinite or NaN float rather than an exception.
            this.SetValue<float>("bar", loaded / total);
        }

        void ILoginBar.ShowError(string err) {
        }

        void ILoginBar.ShowErrorCode(int code) {
        }
    }

    /// <summary>
    /// lua驱动的面板
    /// </summary>
    public class LoginBar_XLua : UIRendererBase, ILoginBar {
        private ILuaBar _lua;
        private Transform _root;
        protected override Transform renderRoot => _root;
        private bool _keep;

        private static GameObject set_enable(GameObject go, string path, bool enabled) {
            if(!go)
                return null;

            Transform child = go.transform.Find(path);
            if(!child)
                return null;

            go = child.gameObject;
            GameObjectUtils.SetActive(go, enabled);
            return go;
        }

        private DownloadSpeed _speeder = new DownloadSpeed();

        public LoginBar_XLua(GameObject inst, string path, ILuaBar b) {
            GameObject go = string.IsNullOrEmpty(path) ? null : set_enable(inst, path, true);
            // The Lua object is kept and initialised only when the child panel was found;
            // otherwise every forwarded call is skipped.
            if(go && go != null) {
                _root = go.transform;
                _lua = b;
                _lua?.onInit(this);
            }
        }

        ILoginBar ILoginBar.SetKeep(bool val) {
            _keep = val;
            return this;
        }

        ILoginBar ILoginBar.SetVersion(VersionData v) {
            _lua?.setVersion(this, v);
            return this;
        }

        public ILoginBar SetPhase(int v) {
            _lua?.setPhase(this, v);
            return this;
        }

        void ILoginBar.ShowError(string err) {
            _lua?.onError(this, err);
        }

        void ILoginBar.ShowErrorCode(int code) {
            _lua?.onErrorCode(this, code);
        }

        void ILoginBar.SetProgress(float loaded, float total) {
            // The speed sampler is updated before the callback, so the speed passed to Lua
            // includes this sample.
            _speeder.Update(loaded, total);
            _lua?.onUpdate(this, loaded, total, _speeder.speed);
        }

        /// <summary>
        /// Same as SetProgress, but timed under the label progress.
        /// </summary>
        public void DebugSetProgress(float loaded, float total) {
            using(new TimeWatcher("progress")) {
                _speeder.Update(loaded, total);
                _lua?.onUpdate(this, loaded, total, _speeder.speed);
            }
        }

        public void Dispose() {
            // Lua is told first and then disposed, before the panel is hidden, and _lua is nulled
            // so a second Dispose skips it.
            if(_lua != null) {
                _lua.onDestroy(this);
                _lua.Dispose();
                _lua = null;
            }

            if(_root && !_keep) {
                GameObjectUtils.SetActive(_root.gameObject, false);
                _root = null;
            }
        }
    }
}
