/*
 * Measures the preferred size of the item's renderer. When none exists, CalcPreferSize borrows one
 * from GameObjectPool, draws the data and every UICore child immediately so sizes are current,
 * reads the size, then clears the temporary renderer and marks the item dirty.
 */
using pure.ui;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.UI;

namespace game.ui
{
    public sealed class SelectableItem : SelectableItemBase
    {
        protected override void CalcPreferSize()
        {
            // Records whether a renderer existed before measuring; only a temporary one is cleared
            // afterwards.
            var instancing = renderer;
            if (!instancing)
            {
                create_temp(prefab);
            }

            DrawData();
            //绘制当前显示
            using (RecycleListVO<UICore> cores = default)
            {
                renderer.GetComponentsInChildren(cores.list);
                foreach (var core2 in cores.list)
                {
                    core2.DrawNow();
                }
            }

            var grow = renderer.GetComponent<ILayoutElement>();
            var rt = renderer.GetComponent<RectTransform>();
            // With an ILayoutElement the layout is rebuilt first so preferred sizes reflect the
            // content just drawn; otherwise sizeDelta is used as is.
            if (grow != null)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(rt);
                preferSize = new Vector2(LayoutUtility.GetPreferredWidth(rt), LayoutUtility.GetPreferredHeight(rt));
            }
            else
            {
                preferSize = renderer.sizeDelta;
            }

            if (!instancing)
            {
                // Only a renderer created for this measurement is released here.
                ClearRenderer();
                isDirty = true;
            }
        }

        private void create_temp(GameObject template)
        {
            // The pooled object is activated before OnRenderInit runs.
            renderer = GameObjectPool.Get(template).GetComponent<RectTransform>();
            if (renderer != null)
            {
                renderer.gameObject.SetActive(true);
                OnRenderInit();
            }
        }
    }
}
