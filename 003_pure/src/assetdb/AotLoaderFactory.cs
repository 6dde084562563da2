/*
 * Returns a WebAotLoader when AssetDB reads in WebHttp mode, otherwise an AppAotLoader.
 */
namespace pure.assetdb
{
    public static class AotLoaderFactory
    {
        public static IAotLoader GetLoader()
        {
            if (AssetDB.readMode == AssetReadMode.WebHttp) return new WebAotLoader();

            return new AppAotLoader();
        }
    }
}
