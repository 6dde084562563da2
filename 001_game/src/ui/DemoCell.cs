/*
 * A demo list cell that shows its index as text.
 */
using pure.ui;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.UI;

namespace game.ui
{
    public class DemoCell : SelectableItemBase
    {
        private TextBase _text;

        /// <summary>
        /// With no renderer, it borrows one from GameObjectPool and draws into it to read sizeDelta
        /// as preferSize. It then clears that renderer and marks the cell dirty.
        /// </summary>
        protected override void CalcPreferSize()
        {
            var ready = renderer;
            if (!ready)
            {
                CreateTempRenderer(prefab);
            }
            DrawData();
            preferSize = renderer.sizeDelta;
            if (!ready)
            {
                ClearRenderer();
                isDirty = true;
            }
        }

        private void CreateTempRenderer(GameObject template)
        {
            // Takes a long-life pooled instance and activates it before OnRenderInit looks for the
            // text.
            renderer = GameObjectPool.Get(template, LifeMode.LongLife).GetComponent<RectTransform>();
            if (renderer != null)
            {
                renderer.gameObject.SetActive(true);
                OnRenderInit();
            }
        }

        protected override void OnRenderInit()
        {
            _text = renderer.GetComponentInChildren<TextBase>();
            DrawData();
        }

        protected override void OnRenderClear()
        {
            _text = null;
        }

        protected override void DrawData()
        {
            if (_text)
                _text.text = index.ToString();
        }
    }
}
