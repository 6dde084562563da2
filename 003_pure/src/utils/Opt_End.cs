/*
 * Terminator '@' that compile appends to each expression and stops at, so it never enters a token
 * list.
 */
namespace pure.utils
{
    internal class Opt_End : Operator
    {
        internal override int priorty
        {
            get { return 3; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.End; }
        }

        internal override Operator Create()
        {
            return new Opt_End();
        }
    }
}
