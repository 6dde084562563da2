/*
 * Base component that rebuilds its content under a generated child container. Callers mark parts
 * dirty with Invalidate, and a coroutine started one frame later calls the subclass's Draw once
 * and then clears the dirty set, so several changes in one frame lead to a single redraw.
 * ValidateNow cancels that pending coroutine and draws at once. Disabling or destroying the object
 * returns the container's children and stops coroutines. Outside play mode, coroutines run through
 * CoroutineTask instead of Unity's scheduler.
 */
using System;
using System.Collections;
using pure.refactor;
using pure.utils.debug;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine;

namespace pure.scene.asset {
    public abstract class AssetBehaviorCore : MonoBehaviour, ICheckableComponent {
        private object _delayer;
        private InvalidateCache _invalidCache;

        [SerializeField]
        private Transform _container;

        /// <summary>
        /// Creates the container on first use, so callers get a container even before OnEnable has
        /// run.
        /// </summary>
        public Transform container {
            get {
                if (!_container) {
                    ensure_container();
                }

                return _container;
            }
        }

        /// <summary>
        /// A serialized container whose parent is not this transform is dropped, and a new one is
        /// created as a child, named from this object's name in upper case.
        /// </summary>
        private void ensure_container() {
            // 检查是否存在且是否是当前对象的子对象
            if (_container && _container.parent != transform) {
                _container = null;
            }

            if (!_container) {
                // 创建游戏对象
                var gameObject = new GameObject("__" + name.ToUpper() + "_PREFAB_CONTAINER__");
                _container = gameObject.transform;
                _container.SetParent(transform, false);
            }
        }

        protected abstract void Draw();

        protected virtual void Awake() { }

        protected virtual void OnEnable() {
            ensure_container();
            Invalidate();
        }

        /// <summary>
        /// Adds the flags to the dirty cache. With callLater false the flags are only recorded,
        /// which lets Draw add Size while it is running without starting a second pass.
        /// </summary>
        protected void Invalidate(InvalidateType property = InvalidateType.All, bool callLater = true) {
            _invalidCache.Add(property);
            if (callLater) {
                call_later();
            }
        }

        protected bool IsInvalidate(InvalidateType property, InvalidateType args) {
            return _invalidCache.Contains(property, args);
        }

        protected bool IsInvalidate(InvalidateType property) {
            return _invalidCache.Contains(property);
        }


        private void call_later() {
            // Only one draw can be pending, because a non-null _delayer blocks a second coroutine.
            // Inactive or destroyed objects start nothing and keep their flags until OnEnable
            // invalidates again.
            if (!_destroyed && gameObject.activeSelf && isActiveAndEnabled && _delayer == null) {
                _delayer = StartCoroutine(draw_process());
            }
        }

        protected void ValidateNow() {
            stop_coroutine();
            internal_draw();
        }

        private IEnumerator draw_process() {
            yield return null; // 等待1帧
            internal_draw();
        }

        /// <summary>
        /// The finally block clears the flags and the handle even when Draw throws, so the error is
        /// logged and later Invalidate calls can still start a new draw.
        /// </summary>
        private void internal_draw() {
            try {
                Draw();
            } catch (Exception e) {
                GlobalLogger.Error(e);
            } finally {
                _invalidCache.Clear();
                _delayer = null;
            }
        }

        /// <summary>
        /// In edit mode any inspector change causes a full redraw; in play mode this callback does
        /// nothing.
        /// </summary>
        protected void OnValidate() {
            if (!Application.isPlaying) {
                Invalidate();
            }
        }

        protected new object StartCoroutine(IEnumerator e) {
            // Returns a Unity Coroutine in play mode and a CoroutineTask in edit mode.
            // StopCoroutine branches on which of the two it receives and ignores anything else,
            // including null.
            return Application.isPlaying ? (object)base.StartCoroutine(e) : CoroutineTask.StartCoroutine(this, e);
        }

        public new void StopCoroutine(object obj) {
            switch (obj) {
                case Coroutine coroutine:
                    base.StopCoroutine(coroutine);
                    break;
                case CoroutineTask task:
                    task.Cancel();
                    break;
            }
        }

        private void stop_coroutine() {
            StopCoroutine(_delayer);
            _delayer = null;
        }

        protected virtual void ClearChildren() {
            if (!_container) {
                return;
            }

            // Always detaches child 0 and hands it to Back; the counter stops the loop after about
            // a thousand passes in case a child never leaves the container.
            var times = 0;
            while (_container.childCount > 0) {
                var ch = container.GetChild(0);
                ch.transform.SetParent(null, false);
                ch.gameObject.Back(this);

                if (times++ > 1000) {
                    break;
                }
            }
        }

        private void dispose_container() {
            ClearChildren();
            // StopAllCoroutines also ends a pending draw_process, so _delayer is reset to let a
            // new draw start after the object is enabled again.
            StopAllCoroutines();
            _delayer = null;
        }

        protected virtual void OnDisable() {
            MemoryResourcePrint.PrintUnloadingElement($"{name}{this} on_disable", this);
            dispose_container();
        }

        private bool _destroyed;

        protected virtual void OnDestroy() {
            _destroyed = true;
            MemoryResourcePrint.PrintUnloadingElement($"{name}{this} on_destory", this);
            dispose_container();
        }

        #region interface

        /// <summary>
        /// Reports an error when a container exists but is not a direct child of this object.
        /// </summary>
        bool ICheckableComponent.PackHasError(out string str) {
            str = string.Empty;
            if (_container && _container.parent != transform) {
                str = "container is wrong";
                return true;
            }

            return false;
        }

        #endregion
    }
}
