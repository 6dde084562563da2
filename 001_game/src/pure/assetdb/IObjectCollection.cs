namespace pure.assetdb
{
    /// <summary>
    /// Something that can hand the objects it refers to (prefabs, assets) to a walk over scene
    /// objects, one by one through the context's callback.
    /// </summary>
    public interface IObjectCollection<T> where T : UnityEngine.Object
    {
        void Request(ObjectCollectionContext<T> context);
    }
}
