using pure.utils.memory;
using pure.utils.task;
using UnityEngine;
using UnityEngine.UI;

namespace game.ai.entity
{
    /// <summary>
    /// A head label made from one prefab; with a text, the text and its colour are written into
    /// the prefab's first Text. Decos (Lua and others) add the rest.
    /// </summary>
    public class SimpleLabel : LabelBase
    {
        private readonly GameObject _prefab;
        private readonly string _text;
        private readonly Color _color;

        public SimpleLabel(GameObject prefab) : this(prefab, null, Color.white)
        {
        }

        public SimpleLabel(GameObject prefab, string text, Color color)
        {
            _prefab = prefab;
            _text = text;
            _color = color;
        }

        protected override void OnEnter()
        {
        }

        protected override void OnUpdate(double now)
        {
        }

        /// <summary>
        /// A pooled instance is taken when the label has none (first show, or after it was hidden
        /// and handed back).
        /// </summary>
        protected override void OnDraw()
        {
            if (!transform && _prefab)
            {
                var go = GameObjectPool.Get(_prefab, LifeMode.SceneLife);
                go.name = "label_" + entity.name;
                transform = go.GetComponent<RectTransform>();
                Invalidate(InvalidateType.Data);
            }

            if (transform && _text != null && IsInvalidate(InvalidateType.Data))
            {
                var txt = transform.GetComponentInChildren<Text>();
                if (txt)
                {
                    txt.text = _text;
                    txt.color = _color;
                }
            }
        }

        protected override void OnExit()
        {
        }
    }
}
