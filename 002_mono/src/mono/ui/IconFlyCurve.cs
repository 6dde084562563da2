/*
 * Plays a burst of 3D icon copies over a UI canvas. Play stores a target rect and a Lua callback,
 * then a coroutine loads the prefab named by the value set through IValueField. It scatters a
 * random number of pooled copies with random move and spin tweens, waits, flies them to the
 * target's centre while rescaling them, waits again and returns them to the pool before calling
 * back. OnRender lazily builds a container object under the canvas space and keeps it centred on
 * this graphic, scaling its children to the canvas outside the fly phase. clean_up and OnExit stop
 * tweens and release the pooled copies.
 */
using game.ui;
using pure.assetdb;
using pure.ui;
using pure.utils.debug;
using pure.utils.memory;
using pure.utils.task;
using pure.utils.tween;
using pure.utils.tween.extension;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XLua;

namespace mono.ui
{
    public class IconFlyCurve : Graphic3D, IValueField<string>
    {
        [SerializeField] public float scale = 1;
        public LifeMode lifeMode = LifeMode.LongLife;
        /// <summary>
        /// Copy count is drawn with System.Random.Next, so max is exclusive: min 3 and max 6 yield
        /// 3, 4 or 5.
        /// </summary>
        [BlackList] public RangeQuantity numTween;
        public EaseType tweenEase;
        public Vector3 tweenRotate = new Vector3(720, 720, 720);
        public Vector2 tweenDistance = new Vector2(0, 20);
        public Vector2 tweenTime = new Vector2(0, 1);
        /// <summary>
        /// Per-axis (x, y, z) extra spin in degrees, added to the random start angle; it must hold
        /// three entries.
        /// </summary>
        public Vector2[] rotateRange = new[] { new Vector2(0, 90), new Vector2(0, 90), new Vector2(0, 90) };
        public Vector2 rotateTime = new Vector2(1f, 1.5f);
        public Vector2 roWait = new Vector2(1, 2);
        public Vector2 flyTime = new Vector2(2, 3);
        public Vector2 flyWait = new Vector2(3, 4);
        public Vector2 flyInterval = new Vector2(0, 0);
        /// <summary>
        /// Per-axis multipliers applied to each copy's current scale during the fly; (1, 1) leaves
        /// the scale unchanged.
        /// </summary>
        public Vector2[] flyScaleRange = new[] { new Vector2(1, 1), new Vector2(1, 1), new Vector2(1, 1) };
        public EaseType flyEase;

        private string _iconId = null;
        private IEnumerator _process;
        [NonSerialized] private GameObject _go;
        private LuaFunction _cb;
        private object[] _args;
        private RectTransform _target;
        private CoroutineTask _task;
        /// <summary>
        /// True during the fly phase, when calc_translate stops forcing child scale so the scale
        /// tweens are not overwritten.
        /// </summary>
        private bool _onFlying = false;
        /// <summary>
        /// Created lazily in clean_up, which build_proccss calls before tween_out adds to it.
        /// </summary>
        private List<TweenLite<Vector3>> _cacheTweens = null;
        public override GameObject renderTarget => _go;

        protected override void OnEnter() {
            if (!canvas)
                return;
        }

        /// <summary>
        /// Creates the container once and yields a frame after doing so; OnRender calls this every
        /// frame and skips layout on that creation frame. The layer is capped at 31, the highest
        /// Unity layer index.
        /// </summary>
        private IEnumerator load() {
            if (!_go) {
                _go = new GameObject() { name = "__ICON_FLY_CURVE_" + name };
                _go.MarkEditorTemp();
                if (canvas && canvas.autoLayer)
                    _go.transform.SetLayerRecusive(Math.Min(canvas.cullMask, 31));
                _go.transform.SetParent(canvas.space);
                _go.transform.localPosition = Vector3.zero;
                _go.transform.localRotation = Quaternion.identity;
                yield return null;
            }
        }

        /// <summary>
        /// Stores the target and callback even when the target is missing, but only starts the
        /// sequence when it is present, cancelling any previous run.
        /// </summary>
        public void Play(RectTransform t, LuaFunction cb, params object[] args) {
            _target = t;
            _cb = cb;
            _args = args;
            if (!_target)
                return;
            _task?.Cancel();
            _task = CoroutineTask.StartCoroutine(build_proccss());
        }

        /// <summary>
        /// Drives the loader and tween_out enumerators by hand, yielding one frame per step. With
        /// no icon id the callback is not run; on a failed load it is run before the error is
        /// logged.
        /// </summary>
        private IEnumerator build_proccss() {
            clean_up();
            if (string.IsNullOrEmpty(_iconId))
                yield break;
            PrefabLoader l = new PrefabLoader();
            var e = l.Load(_iconId, AssetLife.Application);
            while (e.MoveNext())
                yield return null;
            if (!l.prefab) {
                callback();
                GlobalLogger.Error("load icon3d " + _iconId + " fail");
                yield break;
            }

            e = tween_out(l.prefab);
            while (e.MoveNext())
                yield return null;
            callback();
        }

        /// <summary>
        /// Fires the Lua callback with the Play arguments, then clears it so later calls do nothing
        /// until the next Play.
        /// </summary>
        private void callback() {
            if (this._cb != null) {
                this._cb.Action<object[]>(_args);
                this._cb = null;
            }
        }

        private IEnumerator tween_out(GameObject prefab) {
            _onFlying = false;
            System.Random random = new System.Random();
            int qty = random.Next(numTween.min, numTween.max);
            GameObject[] list = new GameObject[qty];
            // The container exists only once OnRender has run load, so this waits for it.
            while (!_go)
                yield return null;
            for (var i = 0; i < qty; i++) {
                GameObject g = GameObjectPool.Get(prefab, lifeMode);
                g.transform.SetLayerRecusive(_go.layer);
                GameObjectUtils.SetActive(g, true);
                list[i] = g;
                g.transform.SetParent(_go.transform, false);
                g.transform.localPosition = Vector3.zero;

                Vector3 r0 = new Vector3();
                // r0 starts at zero, so each axis becomes a random angle between 0 and
                // tweenRotate: 720 with a draw of 0.25 gives 180.
                for (int k = 0; k < 3; ++k)
                    r0[k] = Mathf.Lerp(r0[k], tweenRotate[k], (float)random.NextDouble());
                g.transform.localRotation = Quaternion.Euler(r0);
                // Reading eulerAngles back normalises the start angles to 0..360 before the
                // rotateRange offset is added.
                Vector3 rot = g.transform.localRotation.eulerAngles;
                for (int k = 0; k < 3; ++k)
                    rot[k] += Mathf.Lerp(rotateRange[k].x, rotateRange[k].y, (float)random.NextDouble());


                Vector3 pos1 = new Vector3();
                // Each axis gets its own draw: with tweenDistance (0, 20) and a draw of 0.5 the
                // offset on that axis is 10.
                for (int k = 0; k < 3; ++k)
                    pos1[k] = Mathf.Lerp(tweenDistance.x, tweenDistance.y, (float)random.NextDouble());
                var tween = g.transform.TweenMoveTo(pos1, true)
                    .SetDuration(Mathf.Lerp(tweenTime.x, tweenTime.y, (float)random.NextDouble()))
                    .SetEaseType(tweenEase);
                var tween1 = g.transform.TweenRotateTo(rot, true, true)
                    .SetDuration(Mathf.Lerp(rotateTime.x, rotateTime.y, (float)random.NextDouble()));
                _cacheTweens.Add(tween);
                _cacheTweens.Add(tween1);
                tween.Play();
                tween1.Play();
            }

            // Only roWait.y is used, measured in unscaled time so a changed timeScale does not
            // stretch the pause.
            float time = Time.unscaledTime + roWait.y;
            while (Time.unscaledTime < time)
                yield return null;

            // The target centre is offset by the container position so it lines up with the
            // copies, which sit under the container.
            Vector3 posTarget = this.CalcWorldByAnchor(_target, Vector2.one * 0.5f);
            posTarget -= _go.transform.localPosition;


            // The default (0, 0) gives no interval, and the first copy never waits.
            bool needInterval = flyInterval.x >= 0 && flyInterval.y > 0;
            _onFlying = true;
            for (var i = 0; i < list.Length; i++) {
                GameObject g = list[i];

                float flyT = Mathf.Lerp(flyTime.x, flyTime.y, (float)random.NextDouble());

                var tween = g.transform.TweenMoveTo(posTarget, true)
                    .SetDuration(flyT)
                    .SetEaseType(flyEase);

                // Scale is relative to the local scale calc_translate set before _onFlying was
                // raised: 3 times a draw of 0.5 gives 1.5.
                Vector3 vs = g.transform.localScale;
                for (int k = 0; k < 3; ++k)
                    vs[k] *= Mathf.Lerp(flyScaleRange[k].x, flyScaleRange[k].y, (float)random.NextDouble());

                var tweens = g.transform.TweenScaleTo(vs).SetDuration(flyT).SetEaseType(EaseType.Linear);

                if (needInterval && i != 0) {
                    float intervalSec = Mathf.Lerp(flyInterval.x, flyInterval.y, (float)random.NextDouble());
                    yield return new WaitForSeconds(intervalSec);
                }

                _cacheTweens.Add(tween);
                _cacheTweens.Add(tweens);
                tween.Play();
                tweens.Play();
            }

            time = Time.unscaledTime + flyWait.y;
            while (Time.unscaledTime < time)
                yield return null;


            // Rotation is reset before each copy goes back to the pool, so a reused copy starts
            // unrotated.
            for (var i = 0; i < qty; i++) {
                list[i].transform.rotation = Quaternion.Euler(Vector3.zero);
                GameObjectPool.Back(list[i]);
            }
        }


        /// <summary>
        /// Resets everything a run creates. Tweens are stopped before copies are returned so none
        /// keeps driving a pooled object. Children are walked from last to first, so the walk stays
        /// valid if returning one detaches it.
        /// </summary>
        private void clean_up() {
            if (_cacheTweens == null)
                _cacheTweens = new List<TweenLite<Vector3>>();
            foreach (var t in _cacheTweens) {
                t.Stop();
            }

            _cacheTweens.Clear();
            if (_go) {
                Transform go = _go.transform;
                int k = go.childCount;
                while (--k >= 0) {
                    Transform g = go.GetChild(k);
                    if (g) {
                        g.gameObject.transform.rotation = Quaternion.Euler(Vector3.zero);
                        GameObjectPool.Back(g.gameObject);
                    }
                }
            }

            _task?.Cancel();
            _task = null;
            _onFlying = false;
            StopAllCoroutines();
        }

        /// <summary>
        /// Destroys the container only after clean_up has returned its children, so pooled copies
        /// are not destroyed with it.
        /// </summary>
        protected override void OnExit() {
            clean_up();
            if (_go) {
                GameObject.DestroyImmediate(_go);
                _go = null;
            }
        }

        /// <summary>
        /// Recentres the container on this graphic every render. Outside the fly phase each child's
        /// scale is canvas.scale times scale: 2 and 1.5 give 3 on every axis.
        /// </summary>
        private void calc_translate() {
            _go.transform.localPosition = this.CalcWorldByAnchor(Vector2.one * 0.5f);
            if (_onFlying)
                return;
            Vector3 vt = Vector3.one * (canvas.scale * scale);
            for (var i = 0; i < _go.transform.childCount; i++) {
                _go.transform.GetChild(i).localScale = vt;
            }
        }

        /// <summary>
        /// Needs more than one render after the container is first made: the first creates it and
        /// returns, and later ones reparent it if the canvas space changed and run calc_translate.
        /// </summary>
        protected override void OnRender() {
            if (!canvas)
                return;

            _process = load();
            if (_process != null && _process.MoveNext())
                return;

            _process = null;

            if (!_go)
                return;

            if (canvas.space && _go.transform.parent != canvas.space)
                _go.transform.SetParent(canvas.space);

            calc_translate();
        }

        public override void OnOrderChange(int v) {
            if (_go)
                _go.transform.SetLayerRecusive(v);
        }

        /// <summary>
        /// Only stores the id; it takes effect on the next Play.
        /// </summary>
        void IValueField<string>.SetValue(string val) => _iconId = val;

        string IValueField<string>.GetValue() => _iconId;

        [System.Serializable]
        public struct RangeQuantity
        {
            public int min;
            public int max;
        }
    }
}
