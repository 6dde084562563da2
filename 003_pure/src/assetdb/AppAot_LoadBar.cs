/*
 * Shows a loading bar prefab while a newer remote version is applied. The task skips itself when
 * the remote version is not newer or no prefab is configured.
 */
using System.Collections;
using pure.ui;
using pure.utils.memory;
using UnityEngine;

namespace pure.assetdb
{
    internal class AppAot_LoadBar : AppAotTask
    {
        internal override IEnumerator Start()
        {
            if (!entity.remoteHigh)
                yield break;

            var file = entity.loaderBar.prefab;
            if (string.IsNullOrEmpty(file))
                yield break;


            //loading bar
            var barLoader = new PrefabLoader();
            var yereturn = barLoader.Load(file, AssetLife.SceneLife);
            while (yereturn.MoveNext())
                yield return null;

            if (barLoader.prefab)
            {
                entity.go = Object.Instantiate(barLoader.prefab);
                //bar
                if (!string.IsNullOrEmpty(entity.loaderBar.bar))
                {
                    var t = entity.go.transform.Find(entity.loaderBar.bar);
                    // A child path that matches nothing leaves bar null, which the task runner
                    // checks before each update.
                    entity.bar = t ? t.GetComponent<IValueField<float>>() : null;
                }
                else
                    entity.bar = entity.go.transform.GetComponent<IValueField<float>>();

                entity.go.transform.SetParent(entity.root.transform, false);

                // Kept so that AppAotLoader's cleanup can release the prefab with SceneLife after
                // destroying the instance.
                entity.asset = AssetDB.instance.Sheet(AssetType.Prefab).SelectOne<Asset_Prefab>(file);

                GameObjectUtils.SetActive(entity.go, true);
            }
        }
    }
}
