using System.Collections;
using UnityEngine;

namespace pure.ui
{
    /// <summary>
    /// Runs one tween at a time as a coroutine of the component given to Init; starting a tween
    /// stops the one running. Without a running component the tween jumps to its end.
    /// </summary>
    public class TweenRunner<T> where T : struct, ITweenValue
    {
        private MonoBehaviour _container;
        private IEnumerator _tween;

        public void Init(MonoBehaviour container)
        {
            _container = container;
        }

        public void StartTween(T info)
        {
            if (_container == null)
            {
                Debug.LogWarning("TweenRunner has no coroutine container");
                return;
            }
            StopTween();
            if (!_container.gameObject.activeInHierarchy)
            {
                info.TweenValue(1f);
                return;
            }
            _tween = run(info);
            _container.StartCoroutine(_tween);
        }

        public void StopTween()
        {
            if (_tween != null)
            {
                _container.StopCoroutine(_tween);
                _tween = null;
            }
        }

        private static IEnumerator run(T info)
        {
            if (!info.ValidTarget()) yield break;
            var elapsed = 0f;
            while (elapsed < info.duration)
            {
                elapsed += info.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                info.TweenValue(Mathf.Clamp01(elapsed / info.duration));
                yield return null;
            }
            info.TweenValue(1f);
        }
    }
}
