namespace pure.utils.mathTools
{
    public partial struct HashCode
    {
        /// <summary>
        /// The first eight bytes as a long (m0 low, m1 high): where a hash carries a 64-bit id.
        /// </summary>
        public long ToLong() => (long)(((ulong)m1 << 32) | m0);
    }
}
