/*
 * Keeps the HUD elements drawn on one UI layer in depth order and drives their tickers. Update
 * runs the ticker heap with the given time, then sorts the shown HUDs by ascending depth and
 * rewrites their sibling indices in that order. It does nothing until layer is set. Everything is
 * dropped and the panel emptied whenever EntityManager raises its clear callback.
 */
using System;
using System.Collections.Generic;
using game.ai.entity;
using game.manager;
using pure.database;
using pure.ticker;
using pure.utils.mathTools;
using UnityEngine;
using pure.utils.memory;

namespace game.ui
{
    public static class HudManager
    {
        static HudManager()
        {
            EntityManager.ClearCallback+=clear;
        }

        //ticker
        private static readonly TickerHeap m_heap = new TickerHeap();

        //ui canvas
        public static Layer layer { get; set; }
        public static RectTransform panel {  get { return layer != null ?layer.rect : null;} }

        class HudDepthComparer : ArrayObjectComparer<IHud>
        {
            protected override int CompareUnit(IHud a, IHud b)
            {
                return a.depth < b.depth ? -1 : 1;
            }
        }
        
        static readonly HudDepthComparer s_depth_compare = new HudDepthComparer();
        private static readonly List<IHud> m_renderers = new List<IHud>();

        #region API

        //添加头顶字
        public static void Show(IHud hud)
        {
            // Showing an already shown HUD has no effect, so each appears once in the list.
            if (!m_renderers.Contains(hud))
                m_renderers.Add(hud);
        }

        public static void Hide(IHud hud)
        {
            m_renderers.Remove(hud);
        }

        public static void AddTicker(ITicker hud)
        {
            m_heap.Add(hud);
        }

        public static void RemoveTicker(ITicker hud)
        {
            m_heap.Remove(hud);
        }

        public static void Update(double time)
        {
            if (layer == null)
                return;

            m_heap.Execute(time);

            //先对hud排序
            m_renderers.Sort(s_depth_compare);
            int child_index = 0;
            for (int i = 0; i < m_renderers.Count; i++)
            {
                // HUDs whose transform is gone are skipped and take no index, so the indices stay
                // contiguous from 0. Later siblings draw over earlier ones in Unity UI, so higher
                // depth ends up on top.
                if (m_renderers[i].transform)
                    m_renderers[i].transform.SetSiblingIndex(child_index++);
            }
        }

        /// <summary>
        /// Returns false with a zero position when there is no layer. Otherwise it converts through
        /// the layer's camera into the panel's space.
        /// </summary>
        public static bool TranslateToCanvas(Vector2 screenPos, out Vector2 pos)
        {
            if (layer == null)
            {
                pos = Vector2.zero;
                return false;
            }

            pos = VectorMath.ScreenToUI(screenPos, panel, layer.camera);
            return true;
        }

        #endregion

        /// <summary>
        /// Hooked to EntityManager.ClearCallback in the static constructor.
        /// </summary>
        private static void clear()
        {
            m_renderers.Clear();
            m_heap.Clear();
            if(panel)
                GameObjectUtils.RemoveAllChildren(panel);
        }
    }
}
