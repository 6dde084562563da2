/*
 * The '?' of a ternary, derived straight from Operator, so calc steps over it; its priority 35,
 * equal to ':', lets ':' pop it and keeps the condition compiled ahead of both branches.
 */
namespace pure.utils
{
    internal class Opt_Quest : Operator
    {
        internal override int priorty
        {
            get { return 35; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Quest; }
        }

        internal override Operator Create()
        {
            return new Opt_Quest();
        }
    }
}
