/*
 * Instantiates the loading-bar prefab named in the entity's loaderBar settings, finds its float
 * value field, parents it under the entity's root and activates it. If no prefab is configured,
 * the step does nothing.
 */
using System.Collections;
using pure.ui;
using pure.utils.debug;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;

namespace pure.assetdb
{
    class WebAot_LoaderBar : WebAotTask
    {
        internal override IEnumerator Start()
        {
            string file = entity.loaderBar.prefab;
            if (string.IsNullOrEmpty(file))
            {
                yield break;
            }

            PrefabLoader l = new PrefabLoader();
            var e = l.Load(file);
            while (e.MoveNext())
            {
                yield return null;
            }

            // A failed prefab load is silent: the loader is built without warnings, and the entity
            // is left unchanged.
            if (l.prefab)
            {
                entity.go = Object.Instantiate(l.prefab);
                // With a bar path, the field is looked up on that child, and a missing child
                // leaves bar null. Without a path, the prefab's root is searched.
                if (!string.IsNullOrEmpty(entity.loaderBar.bar))
                {
                    var go = entity.go.transform.Find(entity.loaderBar.bar);
                    entity.bar = go ? go.GetComponent<global::pure.ui.IValueField<float>>() : null;
                }
                else
                {
                    entity.bar = entity.go.transform.GetComponent<global::pure.ui.IValueField<float>>();
                }
                
                entity.go.transform.SetParent(entity.root.transform, false);
                // The matching Prefab-sheet asset is kept on the entity alongside the instance.
                entity.asset = AssetDB.instance.Sheet(AssetType.Prefab).SelectOne<Asset_Prefab>(file);
                GameObjectUtils.SetActive(entity.go, true);
            }
        }
    }
}
