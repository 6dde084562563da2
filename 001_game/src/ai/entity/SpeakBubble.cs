using pure.assetdb;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine;
using UnityEngine.UI;

namespace game.ai.entity
{
    /// <summary>
    /// A speech bubble over the entity's head: the prefab at path prefab shows content in the given
    /// colour and font size, the audio (if any) plays from the bone named audioSource, and the
    /// bubble detaches itself after duration seconds (a duration of 0 or less keeps it until it is
    /// detached).
    /// </summary>
    public class SpeakBubble : LabelBase
    {
        public string content;
        public string prefab;
        public int fontSize;
        public Color color = Color.white;
        public float duration;
        public string audioSource;
        public string audio;

        private IAssetTask<GameObject> _loader;
        private double _duetime;

        /// <summary>
        /// Bubbles stack above the other labels of the entity.
        /// </summary>
        public override int priority => -1;

        protected override bool shouldRender => base.shouldRender && _loader != null && _loader.isDone && _loader.asset;

        protected override void OnEnter()
        {
            var now = entity.time.time;
            _duetime = duration > 0 ? now + duration : double.MaxValue;
            if (!string.IsNullOrEmpty(prefab))
                _loader = AssetUtils.Load<GameObject>(prefab);
            if (!string.IsNullOrEmpty(audio))
                new PlaySoundJob().Call(entity, audioSource, audio);
        }

        protected override void OnUpdate(double now)
        {
            if (entity.time.time > _duetime)
                entity.Detach(this);
        }

        protected override void OnDraw()
        {
            if (!transform)
            {
                var go = GameObjectPool.Get(_loader.asset, LifeMode.SceneLife);
                go.name = "bubble_" + entity.name;
                transform = go.GetComponent<RectTransform>();
                Invalidate(InvalidateType.Data);
            }

            if (transform && IsInvalidate(InvalidateType.Data))
            {
                var txt = transform.GetComponentInChildren<Text>();
                if (txt)
                {
                    txt.text = content;
                    txt.color = color;
                    if (fontSize > 0) txt.fontSize = fontSize;
                }
            }
        }

        protected override void OnExit()
        {
            _loader = null;
        }
    }
}
