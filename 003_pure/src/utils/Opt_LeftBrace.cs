/*
 * Operator registered under '{'; compile calls Operand.FindOperand first, and that call consumes a
 * brace that opens a variable name before any operator lookup.
 */
namespace pure.utils
{
    internal class Opt_LeftBrace : Operator
    {
        internal override int priorty
        {
            get { return 3; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.LeftBrace; }
        }

        internal override Operator Create()
        {
            return new Opt_LeftBrace();
        }
    }
}
