using game.ai.entity;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine;

namespace dorlabex.entity.label
{
    /// <summary>
    /// HUD label built from a prefab; its instance is named after labelName. A deco source on the
    /// prefab adds its deco. It renders while its entity renders.
    /// </summary>
    public class HudLabel : LabelBase
    {
        private readonly GameObject _prefab;
        private readonly string     _labelName;

        public HudLabel(GameObject prefab, string labelName)
        {
            _prefab    = prefab;
            _labelName = labelName;

            var src = _prefab ? _prefab.GetComponent<ILabelDecoSource>() : null;
            if (src != null)
            {
                Add(src.GetDeco());
            }
        }

        protected override void OnDraw()
        {
            // Only a style invalidation rebuilds the instance.
            if (IsInvalidate(InvalidateType.Style))
            {
                draw_style();
            }
        }

        private void draw_style()
        {
            if (transform)
            {
                GameObjectPool.Back(transform.gameObject);
                transform = null;
            }

            if (!_prefab)
            {
                return;
            }

            var go = GameObjectPool.Get(_prefab);
            transform = go.GetComponent<RectTransform>();
            go.name   = $"{_labelName}_{entity.id}";
        }

        protected override void OnEnter()
        {
        }

        protected override void OnUpdate(double now)
        {
        }

        protected override void OnExit()
        {
        }
    }
}
