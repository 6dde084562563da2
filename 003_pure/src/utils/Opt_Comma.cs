/*
 * Argument separator derived straight from Operator, so calc steps over it; max({a},{b}) compiles
 * to a b , max, and at priority 100 any later operator inside the brackets stacks above it.
 */
namespace pure.utils
{
    internal class Opt_Comma : Operator
    {
        internal override int priorty
        {
            get { return 100; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Comma; }
        }

        internal override Operator Create()
        {
            return new Opt_Comma();
        }
    }
}
