/*
 * Helpers for building UI. They place pooled prefab instances under a parent, stretch a
 * RectTransform to fill its parent, copy a RectTransform layout, read a Behaviour's rect, and
 * create or destroy container objects hidden from saving.
 */
using pure.utils.memory;
using UnityEngine;

namespace pure.ui
{
    public static class UIUtiltiy
    {
        public const string UI_TYPE = "uitype";
        public const string UI_ENABLE = "uienable";

        /// <summary>
        /// Takes the instance from the long-life GameObjectPool, parents it without keeping world
        /// position so its local layout stays, optionally stretches it, then activates it last.
        /// </summary>
        public static GameObject Instantiate(GameObject prefab, Transform parent, bool fitParent)
        {
            GameObject go = GameObjectPool.Get(prefab, LifeMode.LongLife);
            go.transform.SetParent(parent, false);
            if (fitParent)
                NormalizeRectTransform(go.transform as RectTransform);
            if (parent)
                set_Layer(go, parent.gameObject.layer);
            go.SetActive(true);
            return go;
        }

        static void set_Layer(GameObject o, int layer)
        {
            
        }

        /// <summary>
        /// Anchors 0 to 1 with zero offsets make the rect match its parent exactly, with the pivot
        /// centred.
        /// </summary>
        public static void NormalizeRectTransform(RectTransform transform)
        {
            if (!transform)
                return;

            transform.anchorMin = Vector2.zero;
            transform.anchorMax = Vector2.one;
            transform.pivot = Vector2.one * 0.5f;
            transform.offsetMin = Vector2.zero;
            transform.offsetMax = Vector2.zero;
        }

        public static void CopyTransfrom(RectTransform src, RectTransform dst)
        {
            if (!src || !dst)
                return;
            // Offsets are copied last, so they settle the final edges after anchoredPosition and
            // sizeDelta are set.
            dst.anchorMax = src.anchorMax;
            dst.anchorMin = src.anchorMin;
            dst.anchoredPosition = src.anchoredPosition;
            dst.pivot = src.pivot;
            dst.sizeDelta = src.sizeDelta;
            dst.offsetMin = src.offsetMin;
            dst.offsetMax = src.offsetMax;
            
        }

        public static Rect GetGraphSize(Behaviour source)
        {
            // The Unity bool test also treats a destroyed source or a non-RectTransform as absent,
            // giving Rect.zero.
            var tf = !source ? null : source.transform as RectTransform;
            if (!tf || tf == null)
                return Rect.zero;
            return tf.rect;
        }

        /// <summary>
        /// The default flags keep the container out of saved scenes and builds; it is stretched to
        /// fill whatever it is parented to.
        /// </summary>
        public static RectTransform GetUIContainer(HideFlags hideFlag = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild)
        {
            var go = new GameObject("UI Container", typeof(RectTransform));
            var transform = go.GetComponent<RectTransform>();
            go.hideFlags = hideFlag;
            NormalizeRectTransform(transform);
            return transform;
        }

        public static void DestoryUIContainer(RectTransform transform)
        {
            if (transform && transform.gameObject)
            {
                GameObjectUtils.DestroyImmediate(transform.gameObject);
            }
        }
    }
}
