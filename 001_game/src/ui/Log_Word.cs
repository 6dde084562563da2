/*
 * Log unit that shows a pooled prefab for a short message. It loads the prefab, takes an instance
 * from GameObjectPool and parents it under pool's transform. It fills the instance through an
 * ILogDecorator or the first TextBase child and places it over a reference object or position. It
 * then waits for the instance's Animation, or five unscaled seconds, before returning it to the
 * pool. Stop returns the instance early and sets a flag that ends the coroutine at its next step.
 */
using System.Collections;
using pure.assetdb;
using pure.utils.animation;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;
using XLua;

namespace game.ui
{
    public class Log_Word : LogUnit
    {
        private bool                  _stoped;
        public  string                prefab;
        public  object                reference;
        public  object                content;
        private GameObject            _go;
        private IEnumerator           _process;

        internal override void Start()
        {
            _process = show_log();
        }

        internal override void Stop()
        {
            if (_go)
            {
                GameObjectPool.Back(_go);
                _go = null;
            }

            // Every wait loop checks this flag, so the coroutine ends without touching an instance
            // that has already been returned.
            _stoped = true;
        }

        internal override bool SameTo(LogUnit rhs)
        {
            var o = rhs as Log_Word;
            if (o == null)
            {
                return false;
            }

            // Content is compared by reference, so equal strings held in separate objects do not
            // match.
            return o.prefab == prefab && o.content == content;
        }

        internal override bool MoveNext()
        {
            return _process != null && _process.MoveNext();
        }

        private IEnumerator show_log()
        {
            var p = new PrefabLoader();

            var loader = p.Load(prefab, AssetLife.SceneLife);

            while (loader.MoveNext())
            {
                if (_stoped)
                {
                    yield break;
                }

                yield return null;
            }

            // A failed load ends the unit without showing anything.
            if (!p.prefab)
            {
                yield break;
            }

            _go = GameObjectPool.Get(p.prefab);
            _go.transform.SetParent(pool.transform, false);
            var rectTransform = _go.GetComponent<RectTransform>();
            GameObjectUtils.SetActive(_go, true);
            var        decorator = _go.GetComponent<ILogDecorator>();
            Animation anim;
            if (decorator != null)
            {
                decorator.Draw(_go, content);
            }
            else
            {
                // Without a decorator, the content's ToString text goes into the first TextBase
                // found under the instance.
                var tb = _go.GetComponentInChildren<TextBase>();
                if (tb)
                {
                    tb.text = content.ToString();
                }
            }

            update_position(rectTransform);
            anim   = _go.GetComponentInChildren<Animation>();
            // Without an Animation, the entry stays for five seconds of unscaled time.
            loader = anim != null ? anim.PlayProcess(PlayMode.StopAll) : wait_process(5);

            while (loader.MoveNext())
            {
                if (_stoped)
                {
                    yield break;
                }

                yield return null;
            }

            GameObjectPool.Back(_go);
            _go     = null;
            _stoped = true;
            _process = null;
        }

        private static IEnumerator wait_process(float duration)
        {
            // Unscaled time keeps the wait running even when Time.timeScale is zero.
            var start = Time.unscaledTime;
            while (true)
            {
                if (Time.unscaledTime - start > duration)
                {
                    break;
                }

                yield return null;
            }
        }

        private void update_position(RectTransform target)
        {
            var    rect = object_to_rect(reference);
            Vector3 pos;
            if (rect)
            {
                // Centers the target on the reference by averaging its four world corners; for
                // corners (0,0), (0,2), (4,2) and (4,0), the position is (2,1).
                var vec = VectorMath.verts;

                rect.GetWorldCorners(vec);

                pos = Vector3.zero;
                for (int i = 0, length = vec.Length; i < length; i++)
                {
                    pos += vec[i];
                }

                pos /= 4;
                target.position = pos;
            }
            else if (reference is Vector2)
            {
                target.anchoredPosition = (Vector2) reference;
            }
            else
            {
                target.anchoredPosition = Vector2.zero;
            }
        }

        private static RectTransform object_to_rect(object obj)
        {
            // GameObjects and components yield their RectTransform, and a SelectableItemBase is
            // replaced by its GetTransform result and checked again; any other value gives null.
            // Unity's boolean test treats destroyed objects as missing.
            while (true)
            {
                var rt = obj as RectTransform;
                if (rt) return rt;

                var go = obj as GameObject;
                if (go) return go.GetComponent<RectTransform>();

                var comp = obj as Component;
                if (comp) return comp.GetComponent<RectTransform>();

                var item = obj as SelectableItemBase;
                if (item == null)
                {
                    break;
                }

                obj = item.GetTransform();
            }

            return null;
        }
    }
}
