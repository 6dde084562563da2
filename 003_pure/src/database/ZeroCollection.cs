using System.Collections.Generic;

namespace pure.database
{
    /// <summary>
    /// One shared collection per element type that keeps nothing: for queries whose predicate
    /// does the work and whose result list is not wanted.
    /// </summary>
    public sealed class ZeroCollection<T> : ICollection<T>
    {
        public static readonly ZeroCollection<T> Zero = new ZeroCollection<T>();

        public int Count => 0;

        public bool IsReadOnly => false;

        public void Add(T item) { }

        public void Clear() { }

        public bool Contains(T item) => false;

        public void CopyTo(T[] array, int arrayIndex) { }

        public bool Remove(T item) => false;

        IEnumerator<T> IEnumerable<T>.GetEnumerator() => ((IEnumerable<T>) ZeroBuffer<T>.Buffer).GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => ZeroBuffer<T>.Buffer.GetEnumerator();
    }
}
