/*
 * Compares MediatorType values directly and uses the underlying integer as the hash code.
 */
using System.Collections.Generic;

namespace game.mediator.enums
{
    public class MediatorTypeComparer : IEqualityComparer<MediatorType>
    {
        public bool Equals(MediatorType x, MediatorType y)
        {
            return x == y;
        }

        public int GetHashCode(MediatorType obj)
        {
            return (int)obj;
        }
    }
}
