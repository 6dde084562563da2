/*
 * Carries the string pool and parent writer that DataAsset.WriteBytes writes into.
 */
using pure.database;
using pure.refactor.serialize;

namespace pure.assetdb
{
    public class AssetWriteContext
    {
        public ValuePool<string> stringPool;
        public ByteWriter sheet;
    }
}
