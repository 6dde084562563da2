/*
 * Serializable holder of a name, its string value and a UnionType tag.
 */
using System;

namespace pure.database.kv
{
    [Serializable]
    public class UnionValue
    {
        public UnionType type;
        public string name;
        public string value;
    }
}
