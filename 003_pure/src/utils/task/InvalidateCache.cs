/*
 * A small flag set over InvalidateType values: Add ORs bits in, Remove clears them, and Contains
 * is true when any requested bit is set, e.g. a mask of A|B contains A|C. Being a struct, each
 * copy holds its own mask.
 */
namespace pure.utils.task
{
    using UnityEngine;

    public struct InvalidateCache
    {
        private InvalidateType _mask;

        public InvalidateCache(InvalidateType val = InvalidateType.Nothing)
        {
            this._mask = val;
        }

        public void Add(InvalidateType property = InvalidateType.All)
        {
            this._mask |= property;
        }

        /// <summary>
        /// True if the mask shares any bit with either argument.
        /// </summary>
        public  bool Contains(InvalidateType property,InvalidateType args)
        {
            return Contains(property) || Contains(args);
        }

        public void Remove(InvalidateType property)
        {
            this._mask &= ~property;
        }

        public  bool Contains(InvalidateType property)
        {
            return (this._mask & property) != 0;
        }

        public bool Empty()
        {
            return this._mask == InvalidateType.Nothing;
        }

        public void Clear()
        {
            this._mask = InvalidateType.Nothing;
        }

        public override string ToString()
        {
            return this._mask.ToString();
        }
    }
}
