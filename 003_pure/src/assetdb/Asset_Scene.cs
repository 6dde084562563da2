/*
 * Scene asset whose availability follows the bundle from GetBundleData; its Destory does nothing.
 */
using UnityEngine.SceneManagement;

namespace pure.assetdb
{
    public sealed class Asset_Scene : AddressAsset
    {
        public override AssetType type => AssetType.Scene;

        public override bool available =>
            GetBundleData().available;


        public override void Destory()
        {
        }

        public Asset_Bundle GetBundle()
        {
            return GetBundleData();

        }

    }
}
