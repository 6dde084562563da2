namespace pure.utils.memory
{
    public static partial class ListPool<T>
    {
        /// <summary>
        /// A pooled list for a using block.
        /// </summary>
        public static RecycleListVO<T> AllocGuard()
        {
            return new RecycleListVO<T>();
        }
    }
}
