/*
 * Compares UIType values with == and hashes each by its integer value, for collections keyed on
 * UIType.
 */
using System.Collections.Generic;

namespace pure.ui
{
    public class UITypeComparer : IEqualityComparer<UIType>
    {
        public bool Equals(UIType x, UIType y)
        {
            return x == y;
        }

        public int GetHashCode(UIType obj)
        {
            return (int)obj;
        }
    }
}
