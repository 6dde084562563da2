/*
 * Creates item views for a data pane. If the pane is a Component that also carries
 * GridLayoutFixRenderer_Dll, the prefab for the current skin is wrapped in a FixSelecableItem.
 * Otherwise a DemoCell gets that prefab, or the first skin when it is null.
 */
using pure.utils.memory;
using Debug = UnityEngine.Debug;

namespace game.ui
{
    /// <summary>
    /// 本地预制体产品
    /// </summary>
    internal sealed class GridFactory_Nothing : IGridFactory
    {
        /// <summary>
        /// 产品池
        /// </summary>
        public IDataPane pane { get; set; }

        /// <summary>
        /// 创建实例
        /// </summary>
        /// <returns></returns>
        public ISelectableItem CreateInstance(object data, int index)
        {
            var tmpPane = pane;
            // Panes that are not Unity components never take the fixed-renderer path.
            var comp = (tmpPane is UnityEngine.Component)? ((UnityEngine.Component) tmpPane):(null);
            var isNeedFix = comp && comp.GetComponent<GridLayoutFixRenderer_Dll>();
            var prefab = pane.GetSkinAt(pane.skinIndex);
            if (isNeedFix)
            {
                // This path returns before the skin-0 fallback, so the prefab passed here may be
                // null.
                return new FixSelecableItem(prefab);
            }
            
            // A null skin at skinIndex falls back to the skin at index 0.
            prefab = prefab??pane.GetSkinAt(0); 
            ISelectableItem demoCell = new DemoCell();
            demoCell.SetPrefab(prefab); 
            return demoCell;
        }

        public void Dispose()
        {
        }
    }
}
