/*
 * Operator registered under '}', the closing partner of the '{' key; a '}' that ends a variable
 * name is consumed by Operand.FindOperand instead.
 */
namespace pure.utils
{
    internal class Opt_RightBrace : Operator
    {
        internal override int priorty
        {
            get { return 3; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.RightBrace; }
        }

        internal override Operator Create()
        {
            return new Opt_RightBrace();
        }
    }
}
